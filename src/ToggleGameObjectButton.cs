/*
 * Shows or hides a target object. Pressing Cancel hides it while it is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleGameObjectButton : MonoBehaviour
{
    public GameObject objectToToggle;
    public bool resetSelectionAfterClick;

    // Update is called once per frame
    void Update()
    {
        if (objectToToggle.activeSelf)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                SetGameObjectActive(false);
            }
        }
    }

    public void SetGameObjectActive(bool active)
    {
        objectToToggle.SetActive(active);

        // Clearing the EventSystem selection leaves no UI element highlighted after the click.
        if (resetSelectionAfterClick)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
