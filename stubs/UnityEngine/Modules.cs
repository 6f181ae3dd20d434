// The stand-in for the Unity engine, continued (see UnityEngine.cs): the few members of its scene,
// event-system and UI modules that the game's scripts and the host call.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => Engine.roots.Select(t => t.gameObject).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        // The load takes effect at the end of the frame; a name with no scene changes nothing.
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName))
                Engine.pendingScene = sceneName;
            else
                Console.WriteLine($"Error: scene '{sceneName}' can't be loaded, as no scene has that name.");
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public EventSystem() => current = this;

        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
    }
}
