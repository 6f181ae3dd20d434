using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuNavigation : MonoBehaviour
{
    public Selectable defaultSelection;

    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Start with nothing selected so mouse users see no highlighted button.
        EventSystem.current.SetSelectedGameObject(null);
    }

    // LateUpdate is called after all Update functions have been called.
    void LateUpdate()
    {
        // If our selection has been set to null, re-select the default.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            // Any gamepad or keyboard input restores a selection, letting menus be navigated
            // without a mouse.
            if (Input.GetButtonDown("Submit") || Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0)
            {
                EventSystem.current.SetSelectedGameObject(defaultSelection.gameObject);
            }
        }
    }
}
