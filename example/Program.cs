// The host's part, in Unity's place: builds the game's two scenes as the editor holds them, loads one and
// plays frames from typed input through the stand-in of stubs/UnityEngine, printing the scene after each line.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The builder runs inside Engine.Frame once a load takes effect, right after the roots are
// cleared. Every object made here therefore starts as a root unless it is given a parent.
Engine.AddScene("Menu", () =>
{
    Make<EventSystem>("EventSystem");
    var play = Make<Selectable>("Play");
    play.gameObject.AddComponent<LoadSceneButton>().sceneName = "Game";
    var options = Make<Selectable>("Options").gameObject.AddComponent<ToggleGameObjectButton>();
    // The panel is its own root and starts inactive, so GameObject.Find, and with it the host's
    // click command, skips it until it is shown.
    options.objectToToggle = new GameObject("OptionsPanel");
    options.objectToToggle.SetActive(false);
    options.resetSelectionAfterClick = true;
    Make<Selectable>("Quit").gameObject.AddComponent<LoadSceneButton>();
    Make<MenuNavigation>("Navigation").defaultSelection = play;
});
Engine.AddScene("Game", () =>
{
    Make<EventSystem>("EventSystem");
    var canvas = new GameObject("Canvas");
    // Because the canvas sits under Player and is inactive, Find can't reach MainMenu and its
    // scripts don't run until something activates the canvas.
    canvas.transform.SetParent(Make<MainSceneMenu>("Player").transform);
    Make<Selectable>("MainMenu", canvas.transform).gameObject.AddComponent<LoadSceneButton>().sceneName = "Menu";
    canvas.SetActive(false);
    var door = Make<BoxCollider>("Door").gameObject;
    door.AddComponent<AudioSource>().clip = new AudioClip { name = "DoorSound" };
    door.AddComponent<Door>().DoorPiecePrefab = new GameObject("DoorPiece");
    Make<Destroyer>("Debris").lifeTime = 5;
    var backpack = Make<ToolBackpack>("Backpack");
    var tools = backpack.gameObject;
    backpack.tools.AddRange(new Tool[] { tools.AddComponent<FireExtinguisher>(), tools.AddComponent<Fuse>(), tools.AddComponent<Riveter>(), tools.AddComponent<SteelSheet>() });
    var warnings = Make<AudioSource>("Warnings").gameObject.AddComponent<WarningPlayer>();
    foreach (var field in typeof(WarningPlayer).GetFields())
        field.SetValue(warnings, new AudioClip { name = field.Name });
    Make<AstronomicalBody>("Planet");
    Make<OxygenBar>("OxygenBar");
});

var quit = false;
Application.quitting += () => quit = true;
// LoadScene only marks the scene pending. An unknown name prints an error instead, and the frame
// below then builds nothing, leaving an empty scene.
SceneManager.LoadScene(args.FirstOrDefault() ?? "Menu");
Engine.Frame();
Print();
for (string line; !quit && (line = Console.ReadLine()) != null; Print())
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.FirstOrDefault() == "wait")
    {
        // Frames run for that many wall-clock seconds, about 15 ms apart. Game time advances by
        // the same span times timeScale, because deltaTime comes from the engine's clock.
        var seconds = double.Parse(words[1], CultureInfo.InvariantCulture);
        for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; Thread.Sleep(15))
            Engine.Frame();
    }
    else if (words.FirstOrDefault() == "click")
    {
        // A button's On Click comes within a frame: after the Start of every awake script, and before the
        // frame's end, where a scene load takes effect.
        Engine.Frame();
        // Each word after the method name becomes a bool, true only for the word true. For
        // example, click Options SetGameObjectActive true passes one true.
        Click(words.ElementAtOrDefault(1), words.ElementAtOrDefault(2), words.Skip(3).Select(w => (object)(w == "true")).ToArray());
        // Any scene load the click asked for takes effect at the end of this frame.
        Engine.Frame();
    }
    else
    {
        // Each word counts as pressed for this one frame, for example Escape, or Submit
        // Horizontal. An empty line runs a frame with nothing pressed.
        Engine.Frame(words);
    }
}

static T Make<T>(string name, Transform parent = null) where T : Component, new()
{
    var gameObject = new GameObject(name);
    gameObject.transform.SetParent(parent);
    return gameObject.AddComponent<T>();
}

// Takes the first active object with that name, searching depth first from the roots. From it,
// takes the first script that has a public method with that name and that number of parameters.
static void Click(string objectName, string methodName, object[] arguments)
{
    var found = GameObject.Find(objectName)?.GetComponents<MonoBehaviour>()
        .Select(s => (script: s, method: s.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arguments.Length)))
        .FirstOrDefault(f => f.method != null);
    if (found?.method == null)
        Console.WriteLine($"No active object {objectName} has a public method {methodName} that takes {arguments.Length} values.");
    else
        found.Value.method.Invoke(found.Value.script, arguments);
}

static void Print()
{
    var selected = EventSystem.current?.currentSelectedGameObject?.name ?? "nothing";
    Console.WriteLine(FormattableString.Invariant($"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}, cursor {Cursor.lockState} and {(Cursor.visible ? "shown" : "hidden")}, selected {selected}"));
    foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        PrintObject(root.transform, "  ");
}

static void PrintObject(Transform transform, string indent)
{
    // Skip(1) drops the Transform, which the GameObject constructor always adds first. Only
    // properties declared in the game's assembly are listed, so an engine property such as enabled
    // shows only as the disabled mark.
    var components = transform.gameObject.GetComponents<Component>().Skip(1).Select(c => string.Join(" ",
        c.GetType().GetProperties().Where(p => p.DeclaringType.Assembly == typeof(Door).Assembly).Select(p => $"{p.Name} {p.GetValue(c)}")
            .Prepend(c.GetType().Name + (c is Behaviour { enabled: false } ? " (disabled)" : ""))));
    // activeSelf is printed, so a child of an inactive canvas still reads active.
    Console.WriteLine($"{indent}{transform.name} {(transform.gameObject.activeSelf ? "active" : "inactive")} {transform.localPosition} [{string.Join(", ", components)}]");
    for (var i = 0; i < transform.childCount; i++)
        PrintObject(transform.GetChild(i), indent + "  ");
}
