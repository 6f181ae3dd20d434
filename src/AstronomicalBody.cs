using UnityEngine;

public class AstronomicalBody : MonoBehaviour
{
    /// <summary>
    /// Held as an int, so the radius takes whole units only.
    /// </summary>
    public int Radius;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
