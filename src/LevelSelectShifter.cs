/*
 * Builds the paged level-select screen and slides between its pages. Start creates one container
 * for every ten levels, places them 1080 units apart horizontally, fills each with level buttons
 * and sets any missing "Medals" key to 0. ShiftLevels moves every container's target by one page
 * width and updates the category label and the arrows. Update then eases each container toward its
 * target every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectShifter : MonoBehaviour {

	[SerializeField]
	AudioClip shiftSound;

	[SerializeField]
	GameObject LevelSelectContainerPrefab;
	[SerializeField]
	GameObject LevelSelectPrefab;

	Vector2[] targetPoints;
	[SerializeField]
	UIArrow leftLevelArrow;
	[SerializeField]
	UIArrow rightLevelArrow;
	int activePage;

	[SerializeField]
	UnityEngine.UI.Text categoryText;
	[SerializeField]
	string[] categoryStrings;

	[SerializeField]
	GameObject confirmWindow;

	List<GameObject> lSContainers = new List<GameObject>(0);
	[SerializeField]
	float interpRate = 0.5f;

	void Start () {
		//Sets up Level Containers
		int levelNo = GlobalVariables.noOfLevels;
		// One target per container; 70 levels give 7.
		targetPoints = new Vector2[Mathf.FloorToInt (levelNo / 10)];

		// Runs from 0 through levelNo inclusive, so key Medals0 is seeded and container 0 is
		// created at i = 0, before level 1 needs it.
		for (int i = 0; i < levelNo + 1; i++) {
			//Initialises loaded progress
			if (!PlayerPrefs.HasKey ("Medals" + i)) {
				PlayerPrefs.SetInt ("Medals" + i, 0);
			}

			if (i > 0) { //Creates level select button
				GameObject child = GameObject.Instantiate (LevelSelectPrefab);
				// Levels 1 to 10 go in container 0, 11 to 20 in container 1, and so on; level 10
				// gives (10-1)/10 = 0.
				child.transform.SetParent (lSContainers [Mathf.FloorToInt ((i - 1)/10)].transform, false);
				LevelSelectButton child_LSB = child.GetComponent<LevelSelectButton> ();
				child_LSB.level = i;
				child_LSB.SetConfirmWindow (confirmWindow);
			}

			// Containers are created at i = 0, 10, 20 and so on below levelNo, after that
			// iteration's button, so level 10 still lands in the earlier container and container 1
			// exists before level 11.
			if (i % 10 == 0 && i < levelNo) {//Creates a container every 10 levels, one screen width apart
				GameObject go = GameObject.Instantiate (LevelSelectContainerPrefab);
				go.transform.SetParent (transform, false);
				RectTransform rt = (RectTransform)go.transform;
				rt.anchoredPosition = new Vector2 (Mathf.Floor (i / 10) * 1080, 0);
				lSContainers.Add (go);

				//Store for lerp info later
				targetPoints[Mathf.FloorToInt(i/10)] = rt.anchoredPosition;
			}
		}
	
		leftLevelArrow.Flash (false);
		rightLevelArrow.Flash (true);
	}

	void Update () {
		//Move level containers accordingly
		for (int i = 0; i < lSContainers.Count; i++) {
			RectTransform lsCTran = lSContainers [i].transform as RectTransform;

			// Moves by interpRate of the remaining gap each frame and snaps once within 3 units,
			// so the motion ends exactly on the target.
			if (Mathf.Abs (targetPoints [i].x - lsCTran.anchoredPosition.x) > 3f) {
				lsCTran.anchoredPosition = Vector2.Lerp (lsCTran.anchoredPosition, targetPoints [i], interpRate);
			} else {
				lsCTran.anchoredPosition = targetPoints [i];
			}
		}
	}

	public void ShiftLevels (int dir) { //Used for button communication
		// Mathf.Sign returns 1 for zero, so a dir of 0 shifts the same way as 1.
		dir = (int) Mathf.Sign(dir); //Prevents crash from typo -> ShiftLevels(*2)

		int cSize = lSContainers.Count;

		// The sound plays before the limit checks, so it plays even when the shift is refused.
		if (shiftSound) {
			SoundEffectAudio.audioSource.PlayOneShot (shiftSound, 0.3f);
		}

		//Two limiting factors
		if (dir > 0 && Mathf.Abs (targetPoints [0].x) <= 3) { //Maxed on One
			return;
		}

		if (dir < 0 && Mathf.Abs (targetPoints[cSize - 1].x) <= 3) { //Maxed on Two
			return;
		}
			
		//Move level containers accordingly
		activePage -= dir;
		// activePage indexes categoryStrings, so that array needs one entry per page.
		categoryText.text = categoryStrings [activePage];

		for (int i = 0; i < cSize; i++) {
			targetPoints [i].x += 1080 * dir;

			// The left arrow stops flashing when the first page is centred, and the right arrow
			// when the last page is.
			if (i == 0 && Mathf.Abs (targetPoints [i].x) <= 3) {
				leftLevelArrow.Flash (false);
			} else if (i == 0) {
				leftLevelArrow.Flash (true);
			}

			if (i == cSize - 1 && Mathf.Abs (targetPoints [i].x) <= 3) {
				rightLevelArrow.Flash (false);
			} else if (i == cSize - 1) { //Will have an awkward gap size at end
				rightLevelArrow.Flash (true);
			}
		}
	}
}
