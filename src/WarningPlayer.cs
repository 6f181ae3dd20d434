/*
 * Plays named warning sounds through the AudioSource on the same GameObject: each public method
 * passes its clip to Play. Start must run before any call, since it caches the source.
 */
using UnityEngine;

public class WarningPlayer : MonoBehaviour
{
    public AudioClip FireWarning;
    public AudioClip BreachWarning;
    public AudioClip FuseWarning;
    public AudioClip FuelWarning;
    public AudioClip OxygenWarning;
    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayFireWarning()
    {
        Play(FireWarning);
    }
    public void PlayBreachWarning()
    {
        Play(BreachWarning);
    }
    public void PlayFuseWarning()
    {
        Play(FuseWarning);
    }
    public void PlayFuelWarning()
    {
        Play(FuelWarning);
    }
    public void PlayOxygenWarning()
    {
        Play(OxygenWarning);
    }
    public void Play(AudioClip audioClip)
    {
        // One source serves every warning, so a new warning replaces whichever clip was playing.
        audioSource.clip = audioClip;
        audioSource.Play();
    }
}
