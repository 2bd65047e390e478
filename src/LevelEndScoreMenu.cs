/*
 * Runs the level-complete screen. On Start it records progress in PlayerPrefs, grades the run from
 * the player's death count, keeps the better grade for the finished level, unlocks the next level,
 * shows a random phrase, sends an analytics event and reports achievements. Grades are stored as
 * integers under "Medals"+level: 0 locked, 1 unlocked, 100 bronze, 110 silver, 111 gold. The Award
 * method that Start calls picks the medal image, and Update then fades that image in and lifts it
 * while fading in the phrase text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;

public class LevelEndScoreMenu : MonoBehaviour {

	[SerializeField]
	private Text MedalText;
	[SerializeField]
	private Text DeathsText;
	[SerializeField]
	private GameObject newRecordText;
	[SerializeField]
	private Image bronzeMedal;
	[SerializeField]
	private Image silverMedal;
	[SerializeField]
	private Image goldMedal;
	/// <summary>
	/// Medal image picked by one of the Award methods; Update animates it only once this is set.
	/// </summary>
	private Image medal;
	private int deathCount;
	/// <summary>
	/// Best grade stored earlier for this level, or 0 if there is none; compared with medalSaveInt
	/// to decide whether the new-record text appears.
	/// </summary>
	private int loadedMedalInt;
	private Vector2 medalInitPos;
	[SerializeField]
	private GameObject dPadUpArrowHitBox;


	string[] bronzePhrases = {
		"Level Complete", "You Can Do Better", "Bro-Bro-Bronze", "Retry?", "Done?","Finally", "Play Me Better",
		"Keep Positive", "Still Learning", "Come Back Later", "Bronze Age", "Boo Is For Bronze"
	};

	string[] silverPhrases = {
		"Just a Scratch", "Go For Gold", "You Did It!", "Not Bad", 
		"Good...Not Great", "Silver Cutlery"
	};

	string[] goldPhrases = {
		"Untouchable", "Unharmed", "Goldeen, Goldeen", "Number One", "Well Done",
		"You Did It", "You Da Best", "Feel The Power", "Great Success", "I Love Gold"
	};

	/// <summary>
	/// Grade for this run, starting at the bronze value 100; Start adds to it from the death count.
	/// </summary>
	private int medalSaveInt = 100;

	// Use this for initialization
	void Start () {
		//Keeps track of highest completed level for skipping
		if (PlayerPrefs.HasKey ("level")) {
			// Advanced by one on every level completion, and a missing key starts at 2;
			// MenuButtons.Resume loads one below this value.
			PlayerPrefs.SetInt ("level", PlayerPrefs.GetInt ("level") + 1);
		} else {
			PlayerPrefs.SetInt ("level", 2);
		}

		//Hides the secret button
		if (dPadUpArrowHitBox) {
			dPadUpArrowHitBox.SetActive (false);
		}

		//Gets the level that has just been completed
		int levelCompleted = GlobalVariables.level - 1;

		//Finds player in scene and grabs death count
		PlayerController p = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController> ();
		// If the Player object has no PlayerController, deathCount stays 0, which grades as gold.
		if (p) {//Gets the Death Count
			deathCount = p.deathCount;
		}

		//Puts level medal into storage, later compared to new 
		if (PlayerPrefs.HasKey ("Medals"+levelCompleted)) {
			loadedMedalInt = PlayerPrefs.GetInt("Medals"+levelCompleted);
		}

		//Awards accordingly
		if (deathCount <= 3) 
			medalSaveInt += 10;

		// The two bonuses stack: 4 or more deaths leaves 100 (bronze), 1 to 3 deaths gives 110
		// (silver), and 0 deaths gives 111 (gold).
		if (deathCount <= 0) 
			medalSaveInt++;

		// Only a better grade overwrites the stored one, so replaying a level worse never lowers
		// its medal.
		if (medalSaveInt > loadedMedalInt) { //On Result
			PlayerPrefs.SetInt ("Medals"+(levelCompleted), medalSaveInt);
		}
		// Writes 1 for the next level unless that level already holds a completed grade of 100 or
		// more, so a finished next level keeps its medal.
		if (!PlayerPrefs.HasKey ("Medals" + (levelCompleted + 1)) || PlayerPrefs.GetInt("Medals" + (levelCompleted + 1)) < 100) {
			PlayerPrefs.SetInt ("Medals" + (levelCompleted + 1), 1); //Unlocks next level
		}

		//Updates text and medal award based on Level Results (And medal awarded)
		if (DeathsText) {
			DeathsText.text = "Deaths: "+deathCount;
		}
		// The thresholds match the grades above: 100 is bronze, 101 to 110 silver, and above 110
		// gold.
		if (medalSaveInt <= 100) {
			MedalText.text = bronzePhrases [Random.Range (0, bronzePhrases.Length)];
			AwardBronze ();
		}
		else if (medalSaveInt <= 110) {
			MedalText.text = silverPhrases [Random.Range (0, silverPhrases.Length)];
			AwardSilver ();
		}
		else {
			MedalText.text = goldPhrases[Random.Range(0,goldPhrases.Length)];
			AwardGold ();
		}

		//Analytics Event Calls
		Analytics.CustomEvent ("Level Complete", new Dictionary<string, object> { { "Level", levelCompleted }, { "Deaths", deathCount }, { "Time To Completion", Time.timeSinceLevelLoad },
			{ "Mover Kills", GlobalVariables.moverKills },
			{ "Spike Kills", GlobalVariables.spikeKills },
			{ "Cannon Kills", GlobalVariables.cannonKills }});

		//AWARD ACHIEVEMENTS
		AwardAchievements ();
	}

	void AwardAchievements () {
		//LEVEL ACHIEVEMENTS
		Debug.Log (GlobalVariables.level - 1);
		// Reports full progress for a milestone achievement when the finished level is 1 or a
		// multiple of ten up to 70; other levels report nothing here, and the callbacks ignore the
		// result.
		switch (GlobalVariables.level-1) {
		  case 1:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_1", 100.0f, (bool success) => {});
			break;
		  case 10:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_10", 100.0f, (bool success) => {});
			break;
		  case 20:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_20", 100.0f, (bool success) => {});
			break;
		  case 30:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_30", 100.0f, (bool success) => {});
			break;
		  case 40:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_40", 100.0f, (bool success) => {});
			break;
		  case 50:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_50", 100.0f, (bool success) => {});
			break;
		  case 60:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_60", 100.0f, (bool success) => {});
			break;
		  case 70:
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_70", 100.0f, (bool success) => {});
			break;
		}

		//LEVEL COMPLETION ACHIEVEMENTS
		int bronzeMedals = 0, silverMedals = 0, goldMedals = 0;

		// Only stored grades of 100 or more are counted, so unlocked (1) and locked (0) levels are
		// left out; for example 111 counts as gold, 105 as silver and 100 as bronze.
		for (int i = 1; i <= GlobalVariables.noOfLevels; i++) {
			if (PlayerPrefs.HasKey ("Medals"+i) && PlayerPrefs.GetInt ("Medals"+i) >= 100) {
				int medal = PlayerPrefs.GetInt ("Medals"+i);

				if (medal <= 100) {
					bronzeMedals += 1;
				} else if (medal < 111) {
					silverMedals += 1;
				} else {
					goldMedals += 1;
				}
			}
		}

		//100% Completion Achievement
		if ((bronzeMedals + silverMedals + goldMedals) >= GlobalVariables.noOfLevels) {
			// Reached only when every level has a medal, so the no-bronze and no-silver
			// achievements are checked only then.
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_ALL_LEVELS", 100.0f, (bool success) => {});
			//No Bronze Medals
			if (bronzeMedals == 0) {
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_NO_BRONZE", 100.0f, (bool success) => {});
			}
			//No Silver Medals
			if (silverMedals == 0) {
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_NO_SILVER", 100.0f, (bool success) => {});
			}
		}
	}

	void Update () {
		//Medal Animation
		if (medal) {
			Color col = medal.color;
			// The lerp factor is the current alpha plus half of deltaTime, capped at 1, so the
			// step toward white grows as the medal brightens and lands exactly on white once alpha
			// reaches 1.
			col = Color.Lerp (col, Color.white, Mathf.Min(col.a + Time.deltaTime * 0.5f, 1));
			medal.color = col;

			Vector2 pos = medalInitPos;
			// The medal rises 120 units per unit of text alpha, capped at 60: alpha 0.25 gives 30,
			// and 0.5 or more gives the full 60. The offset is measured from the position saved by
			// the Award method, so the image does not drift.
			pos.y = medalInitPos.y + Mathf.Min( MedalText.color.a * 120, 60);

			medal.GetComponent<RectTransform> ().anchoredPosition = pos; 

			// Shown once the fade is complete, and only if this run beat the stored grade.
			if (col.a >= 1f && medalSaveInt > loadedMedalInt) {
				//Display NEW MEDAL SCORE
				newRecordText.SetActive (true);
			}
		} 

		//MedalText Fading Animation
		if (MedalText) {
			Color col = MedalText.color;
			// Adds one unit of alpha per second, capped at 1.
			col.a = Mathf.Min (col.a + Time.deltaTime, 1);
			MedalText.color = col;
		}
	}

	//Updates Medal Colour and adds to animation queue
	void AwardBronze () {
		medal = bronzeMedal;
		// Saves the starting position before Update begins offsetting it.
		medalInitPos = medal.GetComponent<RectTransform> ().anchoredPosition;

		// The higher medals are tinted black at quarter alpha so they look unearned.
		Color col = Color.black;
		col.a = 0.25f;
		silverMedal.color = col;
		goldMedal.color = col;

		// Shows the record text at once when the level had no completed grade before.
		if (loadedMedalInt < 100) {
			newRecordText.SetActive(true);
		}
	}

	void AwardSilver () {
		medal = silverMedal;
		medalInitPos = medal.GetComponent<RectTransform> ().anchoredPosition;

		Color col = Color.black;
		col.a = 0.25f;
		goldMedal.color = col;

		// A stored grade below 110 means at most bronze was held, so silver is new.
		if (loadedMedalInt < 110) {
			newRecordText.SetActive(true);
		}
	}

	void AwardGold () {
		medal = goldMedal;
		medalInitPos = medal.GetComponent<RectTransform> ().anchoredPosition;

		// Anything below 111 means gold was not held before.
		if (loadedMedalInt < 111)
			newRecordText.SetActive (true);
	}
}
