/*
 * Loads the named scene when this object is selected and Submit is pressed, or when the public
 * methods are called from UI events. Quit also ends the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LoadSceneButton : MonoBehaviour
{
    public string sceneName = "";

    // Update is called once per frame
    void Update()
    {
        if (EventSystem.current.currentSelectedGameObject == gameObject)
        {
            if (Input.GetButtonDown("Submit"))
            {
                LoadTargetScene();
            }
        }
    }

    public void LoadTargetScene()
    {
        SceneManager.LoadScene(sceneName);
    }

    public void Quit()
    {
        Application.Quit();
        Debug.Log("MURIO EL JUEGO");
    }
}
