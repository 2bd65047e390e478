/*
 * On start, restores a saved paused-song state: when the stored flag is 1 it pauses the song,
 * shows the resume button if one is assigned, and hides this button.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    public GameObject resumeButton;
    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey("SongPaused"))
        {
            if (PlayerPrefs.GetInt("SongPaused") == 1)
            {
                GetComponent<MenuButtons>().PauseSong();
                if (resumeButton)
                {
                    resumeButton.SetActive(true);
                }
                gameObject.SetActive(false);
            }
        }
    }
}
