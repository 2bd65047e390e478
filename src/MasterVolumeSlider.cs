using UnityEngine;
using UnityEngine.UI;

public class MasterVolumeSlider : MonoBehaviour {

	[SerializeField]
	Text masterVolumeText;
	[SerializeField]
	GameObject gearMenu; //Parent object of all controls

	Slider slider;
	AudioSource musicSource; //On member gameObject of Global Variables

	// Use this for initialization
	void Start () {
		slider = GetComponent<Slider> ();
		musicSource = GlobalVariables.instance.GetComponent<AudioSource> ();

		if (PlayerPrefs.HasKey ("MasterVolume")) {
			// Restores the saved value. With no key, the slider keeps its scene value.
			slider.value = PlayerPrefs.GetFloat ("MasterVolume");
		}
	}

	public void AdjustVolume () {
		float val = slider.value;
		musicSource.volume = val;
		PlayerPrefs.SetFloat ("MasterVolume", val);

		// The slider value is used directly as AudioSource volume (0 to 1). For example, 0.756
		// shows "75%" because the cast truncates.
		masterVolumeText.text = "Music Volume: "+((int)(val*100f)).ToString()+"%";
	}

	//Hides the gear menu whenever this is enabled
	public void OnEnable () {
		if (gearMenu) {
			gearMenu.SetActive (false);
		}
	}
}
