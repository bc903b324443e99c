using UnityEngine;

public class SoundManger : MonoBehaviour
{
    public static SoundManger instance;
    public AudioSource engineSound;
    public AudioSource starSound;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays only while "SOUND" is "ON", as UIManager.OnSoundOnOff stores it.
    /// </summary>
    public void EngineSound()
    {
        if (PlayerPrefs.GetString("SOUND") == "ON")
        {
            engineSound.Play();
        }
    }

    public void StarSound()
    {
        if (PlayerPrefs.GetString("SOUND") == "ON")
        {
            starSound.Play();
        }
    }
}
