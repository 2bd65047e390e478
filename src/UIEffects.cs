/*
 * Drives the grid shift panel's green and red indicator lights. Each light swaps to its lit
 * sprite, shows a glow and plays a sound, then reverts after lightGlowTime. It also loads levels
 * by build index and makes the loaded scene active at the end of that frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIEffects : MonoBehaviour {
    [SerializeField]
    private AudioClip gridShiftSound;

    [SerializeField]
    private AudioClip beep;

    [SerializeField]
    private Image greenLightImage;

    [SerializeField]
    private float lightGlowTime = 0.25f;

    [SerializeField]
    private Sprite[] greenLightSprites = new Sprite[2];

    [SerializeField]
    private GameObject greenLightGlow;


    [SerializeField]
    private Image redLightImage;

    [SerializeField]
    private Sprite[] redLightSprites = new Sprite[2];

    [SerializeField]
    private GameObject redLightGlow;

    [SerializeField]
    private GameObject lightOverlay;

    public GameObject ScoreMenu;

    private void GreenLightOn()
    {
        greenLightGlow.SetActive(true);
        GetComponent<AudioSource>().PlayOneShot(gridShiftSound, 0.4f);
        greenLightImage.sprite = greenLightSprites[1];
        // A second call before the timer ends schedules another GreenLightOff; the first one to
        // run cancels the rest, so the light goes out lightGlowTime after the earliest call.
        Invoke("GreenLightOff", lightGlowTime);
    }

    private void GreenLightOff()
    {
        CancelInvoke("GreenLightOff");
        greenLightImage.sprite = greenLightSprites[0];
        greenLightGlow.SetActive(false);
    }

    private void RedLightOn()
    {
        redLightGlow.SetActive(true);
        redLightImage.sprite = redLightSprites[1];
        GetComponent<AudioSource>().PlayOneShot(beep, 0.5f);
        Invoke("RedLightOff", lightGlowTime);
    }

    private void RedLightOff()
    {
        CancelInvoke("RedLightOff");
        redLightImage.sprite = redLightSprites[0];
        redLightGlow.SetActive(false);
    }

	private void LightOverlay(bool b)
	{
	    if (lightOverlay)
	    {
	        lightOverlay.SetActive(b);
	    }
	}

	public void LoadLevel(int l)
	{
		// Only build indices up to 8 are loaded; a larger value does nothing.
		if (l <= 8)
		{
			GlobalVariables.level = l;
			SceneManager.LoadScene (l);
			// l is a build index, so the scene is looked up by build index.
			StartCoroutine ("SetActiveScene", SceneManager.GetSceneByBuildIndex (l));
		}
	}

	IEnumerator SetActiveScene(Scene s)
	{
		// Waiting for the end of the frame lets the newly loaded scene exist before it is made
		// active.
		yield return new WaitForEndOfFrame ();
		SceneManager.SetActiveScene (s);
	}
}
