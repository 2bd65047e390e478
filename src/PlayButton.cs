/*
 * Relabels its own Text as Resume when a saved level key exists, then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayButton : MonoBehaviour
{
    private Text playText;
	// Use this for initialization
	void Start ()
    {
        playText = GetComponent<Text>();
        if (PlayerPrefs.HasKey("level")) playText.text = "Resume";
        Destroy(this);
	}
	
}
