/*
 * Drives one button in the level-select grid. Its image shows the level's stored grade as a medal,
 * a plain unlocked sprite or a locked sprite, and pressing it either loads the level or opens a
 * skip confirmation window. State comes from the "Medals"+level PlayerPrefs key, and the level
 * number and window are assigned by the code that creates the button, before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour {

	Image image;

	public int level;
	[SerializeField]
	GameObject skipImage;
	[SerializeField]
	Text textField;

	[SerializeField]
	Color medalTextColour;
	[SerializeField]
	Sprite lockedSprite;
	[SerializeField]
	Sprite unlockedSprite;
	[SerializeField]
	Sprite bronzeMedalSprite;
	[SerializeField]
	Sprite silverMedalSprite;
	[SerializeField]
	Sprite goldMedalSprite;

	GameObject confirmWindow;

	// Use this for initialization
	void Start () {
		image = GetComponent<Image>();
		UpdateSprite ();

		//Set Level Text
		foreach (RectTransform child in transform) {
			Text childText = child.GetComponent<Text> ();
			if (childText) {
				childText.text = level.ToString ();
			}
		}
	}

	public void UpdateSprite () {
		skipImage.SetActive (false);

		// A value above 10 means a completed grade: 111 or more shows gold, 110 silver, and
		// anything else, such as 100, bronze. The label then moves up 55 to make room for the
		// medal.
		if (PlayerPrefs.HasKey("Medals"+level) && PlayerPrefs.GetInt("Medals"+level) > 10) { //Level is unlocked & Has Scores
			if (PlayerPrefs.GetInt ("Medals" + level) >= 111)
				image.sprite = goldMedalSprite;
			else if (PlayerPrefs.GetInt ("Medals" + level) >= 110)
				image.sprite = silverMedalSprite;
			else
				image.sprite = bronzeMedalSprite;

			textField.color = medalTextColour;
			Vector2 anchPos = textField.rectTransform.anchoredPosition; 
			anchPos.y += 55; 
			textField.rectTransform.anchoredPosition = anchPos;

		} else if (PlayerPrefs.HasKey("Medals"+level) && PlayerPrefs.GetInt("Medals"+level) > 0 || level == 1) { //Unlocked but no scores yet
			if (level == 1) {
				PlayerPrefs.SetInt ("Medals" + level, 1);
			}
			image.sprite = unlockedSprite;
		} else { //Locked; Prompt to skip
			image.sprite = lockedSprite;
			Vector2 anchPos = textField.rectTransform.anchoredPosition;
			anchPos.y -= 10; 
			textField.rectTransform.anchoredPosition = anchPos;

			// A skip is offered only when this is not the last level and the previous level is
			// unlocked; otherwise the Button component is disabled.
			if (level < GlobalVariables.noOfLevels && PlayerPrefs.HasKey("Medals"+(level-1)) && PlayerPrefs.GetInt ("Medals" + (level - 1)) > 0) { //If not the last level, and previous level unlocked
				skipImage.SetActive (true);
			} else { //Can't be skipped, lock it
				GetComponent<Button>().enabled = false;//lOCKS LEVEL
			}
		}
	}

	public void LoadLevel () {
		// Uses the same unlock test as UpdateSprite: level 1, or a stored value above 0.
		if (level == 1 || (PlayerPrefs.HasKey("Medals"+level) && PlayerPrefs.GetInt("Medals"+level) > 0)) {
			GlobalVariables.instance.LoadLevel (level);
		} else if (confirmWindow) {
			confirmWindow.SetActive (true);

			// Passes this level and this button to the window's SkipLevel component.
			SkipLevel skip = confirmWindow.GetComponent<SkipLevel> ();
			skip.level = level;
			skip.unlockedButton = this;
		}
	}

	public void SetConfirmWindow (GameObject gO) {
		confirmWindow = gO;
	}
}
