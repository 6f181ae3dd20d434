using UnityEngine;

public class Destroyer : MonoBehaviour
{

    public float lifeTime;
    // Start is called before the first frame update
    void Start()
    {
        // The countdown starts at Start, not at creation; zero removes it this frame.
        Object.Destroy(this.gameObject, lifeTime);
    }
}
