/*
 * Holds a list of tools and reports their combined weight. Update maps key "1" to the
 * FireExtinguisher type and stops scanning at the first matching tool.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ToolBackpack : MonoBehaviour
{
    public List<Tool> tools = new List<Tool>();

    public int Weight
    {
        get
        {
            // An empty list gives 0, and two tools weighing 100 give 200.
            var result = 0;
            foreach (var tool in tools)
            {
                result += tool.Weight;
            }

            return result;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Type selectedToolType = null;
        if (Input.GetKeyDown("1"))
        {
            selectedToolType = typeof(FireExtinguisher);
        }

        foreach (var tool in tools)
        {
            // IsInstanceOfType also matches subclasses of the selected type. With no key pressed,
            // selectedToolType stays null and nothing matches.
            if (selectedToolType != null && selectedToolType.IsInstanceOfType(tool))
            {
                return;
            }
        }

    }

    private void Add(Tool tool)
    {
        tools.Add(tool);
    }

    private void Remove(Tool tool)
    {
        tools.Remove(tool);
    }
}
