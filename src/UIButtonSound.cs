/*
 * Plays a click clip through the shared sound effect AudioSource at the set volume whenever the
 * required Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonSound : MonoBehaviour {

    public AudioClip soundOnClick;

    [SerializeField]private float volume = 1.0f;

    private Button button;
    private AudioSource AS;

	// Use this for initialization
	void Start () {
        button = GetComponent<Button>();
	    // SoundEffectAudio's Awake must have run before this Start, or the shared source is not
	    // yet set.
	    AS = SoundEffectAudio.audioSource;
        button.onClick.AddListener(() =>
		{
            PlayClickSound();
        });
	}

    void PlayClickSound()
    {        
        AS.PlayOneShot(soundOnClick, volume);
    }
}
