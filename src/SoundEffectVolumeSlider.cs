/*
 * Restores the saved effect volume into the slider at start. On each adjustment it applies the
 * slider value to the shared sound effect source, saves it and shows it as a percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundEffectVolumeSlider : MonoBehaviour {

	[SerializeField]
	private Text soundVolumeText;

	private Slider slider;

	[SerializeField]
	private GameObject gearMenu;

	private void Start()
	{
		slider = GetComponent<Slider> ();

		if (PlayerPrefs.HasKey ("EffectVolume")) {
			slider.value = PlayerPrefs.GetFloat ("EffectVolume");
		}
	}

	public void AdjustVolume()
	{
		float v = slider.value;

		SoundEffectAudio.audioSource.volume = v;

		PlayerPrefs.SetFloat ("EffectVolume", v);
		// A value of 0.756 shows as 75%, since the cast truncates.
		soundVolumeText.text = "Sound Effects Volume: " + ((int)(v*100)).ToString() + "%";
	}

	public void OnEnable()
	{
		if (gearMenu)
		{
			gearMenu.SetActive(false);
		}
	}
}
