using UnityEngine;

public class FireExtinguisher : Tool
{
    /// <summary>
    /// Weight is fixed in the constructor, so the backpack total counts this tool as 100.
    /// </summary>
    public FireExtinguisher()
    {
        Weight = 100;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
