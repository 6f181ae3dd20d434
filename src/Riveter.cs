using UnityEngine;

public class Riveter : Tool
{
    /// <summary>
    /// Weight is fixed in the constructor, so the backpack total counts this tool as 100.
    /// </summary>
    public Riveter()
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
