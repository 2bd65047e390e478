/*
 * Keeps the first instance as a singleton that survives scene loads and shares its AudioSource for
 * sound effects.
 */
using UnityEngine;

public class SoundEffectAudio : MonoBehaviour {
    public static AudioSource audioSource;
    public static SoundEffectAudio instance;

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
            audioSource = GetComponent<AudioSource>();
            DontDestroyOnLoad(gameObject);
        }

    }
}
