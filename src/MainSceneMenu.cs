/*
 * Toggles a pause menu with Escape by showing its canvas, freezing time and freeing the cursor.
 * Continue hides the menu and resumes.
 */
using UnityEngine;

public class MainSceneMenu : MonoBehaviour
{
    private GameObject canvas;

    // Start is called before the first frame update
    void Start()
    {
        canvas = transform.Find("Canvas").gameObject;

        // Time.timeScale is global and persists across scene loads, so it is reset here.
        Time.timeScale = 1f;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            canvas.SetActive(!canvas.activeSelf);

            // A scale of 1 becomes 0, and any other value becomes 1. The cursor then follows the
            // new scale.
            Time.timeScale = Time.timeScale == 1f ? 0 : 1;

            Cursor.lockState = Time.timeScale == 1f ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = Time.timeScale != 1f;
        }
    }

    public void Continue()
    {
        canvas.SetActive(false);
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
