/*
 * Handles main-menu and pause-menu button presses, mostly by passing them on to the
 * GlobalVariables singleton: loading levels, restarting, quitting, song control, showing ads, and
 * the graphics and speech-bubble toggles. Start caches that singleton, and can also load the saved
 * graphics setting and refresh this object's label. The Refresh methods write to a Text component
 * on the same GameObject, so the text options and the toggles are only for objects that carry one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class MenuButtons : MonoBehaviour {

	GlobalVariables gV;

	[SerializeField]
	GameObject mainMenuHolder;
	[SerializeField]
	GameObject[] levelSelectGrid;

	//Optional Settings Loading
	[SerializeField]
	bool loadSpeechText;
	[SerializeField]
	bool loadGraphicsText;

	// Use this for initialization
	void Start () {
		// Most handlers use this cached reference, so they depend on Start having run.
		gV = GlobalVariables.instance;

		if (loadSpeechText) {
			RefreshSpeechBubbleText ();
		}

		if (loadGraphicsText) {
			if (PlayerPrefs.HasKey ("Graphics")) {
				// The stored integer is cast directly to GraphicsSetting; with no saved value,
				// Pretty is applied.
				GlobalVariables.instance.SetGraphicsSettings ((GraphicsSetting) PlayerPrefs.GetInt ("Graphics"));
			} else {
				GlobalVariables.instance.SetGraphicsSettings (GraphicsSetting.Pretty);
			}

			RefreshGraphicsText ();
		}
	}

	public void Resume () {
		if (PlayerPrefs.HasKey ("level")) {
			// Loads one level below the stored "level" value, which the level-end screen advances
			// on every completion; with no saved value it loads level 1.
			LoadLevel (PlayerPrefs.GetInt ("level") - 1);
		} else {
			LoadLevel (1);
		}
	}

	public void LevelSelect () {
		mainMenuHolder.SetActive (false);

		for (int i = 0; i < levelSelectGrid.Length; i++) {
			levelSelectGrid[i].SetActive (true);
		}
	}

	public void EndLevelSelect () {
		mainMenuHolder.SetActive (true);

		for (int i = 0; i < levelSelectGrid.Length; i++) {
			levelSelectGrid[i].SetActive (false);
		}
	}

	public void LoadLevel (int l) {
		gV.LoadLevel (l);
	}

	//For Timed Rewards
	public void LoadLevelWithAd (int l) {
		// The event is logged and the level loaded whether or not ShowAd actually shows an ad; the
		// other WithAd methods follow the same order.
		Analytics.CustomEvent ("AdWatched", new Dictionary<string, object> { });
		ShowAd ();
		gV.LoadLevel (l);
	}

	public void RestartLevel () {
		gV.RestartLevel ();
	}

	//For Timed Rewards
	public void RestartLevelWithAd () {
		Analytics.CustomEvent ("AdWatched", new Dictionary<string, object> { });
		ShowAd ();
		gV.RestartLevel ();
	}

	//For Timed Rewards
	public void NextLevelWithAd () {
		Analytics.CustomEvent ("AdWatched", new Dictionary<string, object> { });
		ShowAd ();
		gV.NextLevel ();
	}

	public void ShowAd () {
		// An ad shows only after the ad timer has run out and an ad is ready, and showing one
		// restarts the timer.
		if (gV.adTrackerTime <= 0f && Advertisement.IsReady ()) {
			Advertisement.Show ();
			gV.ResetAdTimer ();
		}
	}

	public void Quit () {
		gV.Quit ();
	}

	public void PauseSong () {
		// The paused state is saved as 1 here, and as 0 by the other song controls.
		PlayerPrefs.SetInt ("SongPaused", 1);
		
		// Fetches the singleton if Start has not run yet, which the other song methods do not do.
		if (!gV) {
			gV = GlobalVariables.instance;
		}
		gV.PauseResumeSong (true);
	}

	public void ResumeSong () {
		PlayerPrefs.SetInt ("SongPaused", 0);
		gV.PauseResumeSong (false);
	}

	public void PrevSong () {
		PlayerPrefs.SetInt ("SongPaused", 0);
		gV.PrevSong ();
	}

	public void PlayNextSong () {
		PlayerPrefs.SetInt ("SongPaused", 0);
		gV.PlayNextSong ();
	}

	public void ToggleGraphicsSettings () {
		// Cycles Pretty, then Funk, then Performant, then back to Pretty; the label is refreshed
		// afterwards.
		switch (GlobalVariables.graphicsSetting) {
		case GraphicsSetting.Pretty:
			GlobalVariables.instance.SetGraphicsSettings (GraphicsSetting.Funk);
			break;
		case GraphicsSetting.Funk:
			GlobalVariables.instance.SetGraphicsSettings (GraphicsSetting.Performant);
			break;
		case GraphicsSetting.Performant:
			GlobalVariables.instance.SetGraphicsSettings (GraphicsSetting.Pretty);
			break;
		}
			
		RefreshGraphicsText ();
	}

	public void ToggleSpeechBubbles () {
		GlobalVariables.instance.ToggleSpeechBubbles ();
		RefreshSpeechBubbleText ();
	}

	void RefreshSpeechBubbleText () {
		Text t = GetComponent<Text> ();

		if (GlobalVariables.speechBubblesOn) {
			t.text = "Speech Bubbles: On";
		} else {
			t.text = "Speech Bubbles: Off";
		}
	}

	void RefreshGraphicsText () {
		Text t = GetComponent<Text> ();

		// Performant, and any other value, is shown as Power Friendly.
		if (GlobalVariables.graphicsSetting == GraphicsSetting.Funk) {
			t.text = "Graphics: Funky";
		} else if (GlobalVariables.graphicsSetting == GraphicsSetting.Pretty) {
			t.text = "Graphics: Pretty";
		} else {
			t.text = "Graphics: Power Friendly";
		}
	}
}
