/*
 * Waits one second, then fades the splash image's alpha by one unit per second. Once alpha reaches
 * zero it loads the menu scene and, at the end of that frame, makes it the active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour {
    private bool drainAlpha;
    private Image image;


	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
        Invoke("DrainAlpha", 1f);
	}
	
	// Update is called once per frame
	void Update () {
        if (drainAlpha)
        {
            Color c = image.color;
            // Starting from full alpha, the fade lasts about one second.
            c.a -= 1.0f * Time.deltaTime;
            image.color = c;

            if (c.a <= 0f)
            {
                LoadGame();
            }
        }
	}

    private void DrainAlpha()
    {
        drainAlpha = true;
    }

    private void LoadGame()
    {
        SceneManager.LoadScene("MenuScene");
        // The active scene is set at the end of the frame because LoadScene finishes loading only
        // in the next frame.
        StartCoroutine("SetActiveScene", SceneManager.GetSceneByName("MenuScene"));
    }

    IEnumerator SetActiveScene(Scene s)
    {
        yield return new WaitForEndOfFrame();
        SceneManager.SetActiveScene(s);
    }
}
