/*
 * Lets the player skip a level by watching a rewarded video ad; a finished ad logs analytics,
 * saves a medal value for the level and loads it. While the panel is enabled it holds the Android
 * focus menu slot, and the Android back key closes it and later hands focus back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class SkipLevel : MonoBehaviour
{
    public int level;

    public LevelSelectButton unlockedButton;

    public void ShowRewardedAd()
    {
        // When the placement is not ready nothing happens, so the callback never runs and no level
        // is skipped.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            GameObject.Find("GlobalVariableHolder").GetComponent<GlobalVariables>().ResetAdTimer();
            // HandleShowResult receives the outcome once the ad ends.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private GameObject prevGameObject;

    /// <summary>
    /// The previous focus holder is saved so OnDisable and ResetFocus can hand it back when the
    /// panel closes.
    /// </summary>
    private void OnEnable()
    {
        prevGameObject = GlobalVariables.instance.androidFocusMenu;
        GlobalVariables.instance.androidFocusMenu = this.gameObject;
    }

    private void Update()
    {
        // Only the panel that currently holds focus reacts to the back key, which Unity reports as
        // Escape on Android.
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android &&
            GlobalVariables.instance.androidFocusMenu == this.gameObject)
        {
            gameObject.SetActive(false);
            // Focus is restored after the frame ends, by the holder as this panel is now inactive,
            // so another menu checking this same Escape press still sees this panel as focused.
            GlobalVariables.instance.androidFocusMenu = gameObject;
            GlobalVariables.instance.StartCoroutine(ResetFocus());
        }
    }

    private void OnDisable()
    {
        GlobalVariables.instance.androidFocusMenu = prevGameObject;
    }

    IEnumerator ResetFocus()
    {
        yield return new WaitForEndOfFrame();
        GlobalVariables.instance.androidFocusMenu = prevGameObject;
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Analytics.CustomEvent("Skipped Level", new Dictionary<string, object>
                {
                    {"Level", level}
                });

                Analytics.CustomEvent("AdWatched", new Dictionary<string, object>());

                // A skipped level is saved with medal value 1 under its Medals key.
                PlayerPrefs.SetInt("Medals" + level, 1);
                GlobalVariables.instance.LoadLevel(level);
                break;
            case ShowResult.Skipped:
                Analytics.CustomEvent("AdWatched", new Dictionary<string, object>());
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void OnPressed()
    {
        ShowRewardedAd();
    }
}
