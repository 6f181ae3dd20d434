using UnityEngine;

/// <summary>
/// Any gauge logic comes from HelmetBar; this type declares none of its own.
/// </summary>
public class OxygenBar : HelmetBar
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
