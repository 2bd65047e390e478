/*
 * Keeps one object alive across scene loads that owns the shuffled music playlist, the game tick,
 * scene navigation and settings saved in PlayerPrefs, with much of its state in static fields that
 * other scripts read. Awake keeps the first copy, destroys later ones and starts the playlist.
 * FixedUpdate gathers time in frameRate steps and on each step sends GameUpdate, then
 * LateGameUpdate, to every FrameRunner, pausing while the grid shifts. Scene loads hand over to
 * SetActiveScene, and OnLevelWasLoaded resets the kill counters and reapplies the graphics setting
 * to the new scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class GlobalVariables: MonoBehaviour
{
    [SerializeField]
    AudioClip[] songList;
    [SerializeField]
    SpriteRenderer gridSprite;

    public static Bounds playableArea;
    /// <summary>
    /// Build index of the current level scene; LoadLevel stores l + 1, so level l sits at build
    /// index l + 1.
    /// </summary>
    public static int level;

    [SerializeField]
    float doubleTapThreshold = 0.4f;

    int audioTrackNumber;
    public static float frameRate = 0.25f;                          //number of seconds per frame
    /// <summary>
    /// NextLevel loads WinScene once level reaches noOfLevels + 1: with 80, level 80 steps to 81,
    /// and 81 goes to WinScene.
    /// </summary>
    public static int noOfLevels = 80;                              //Not including menus
    public static GlobalVariables instance;
    public static int cannonKills;
    public static int moverKills;
    public static int spikeKills;
    public static GraphicsSetting graphicsSetting = GraphicsSetting.Pretty;
    public GameObject androidFocusMenu;
    /// <summary>
    /// True for doubleTapThreshold seconds after PrevSong; a second press inside that window steps
    /// back a track instead of restarting the current one.
    /// </summary>
    bool previousSongDoubleTap;
    SpritePulse[] funkObjects;
    public static bool speechBubblesOn = true;
    [SerializeField]
    GameObject speechBubbleObject;
    GameObject currentSpeechBubble;
    /// <summary>
    /// Time gathered toward the next tick; FixedUpdate takes frameRate off it rather than zeroing
    /// it, so the remainder carries over.
    /// </summary>
    double frameTracker;
    FrameRunner[] frameRunners;
    float songDuration;
    /// <summary>
    /// Seconds the ad countdown restarts from; adTrackerTime drops every frame in Update and is
    /// refilled only by ResetAdTimer, with no floor, so it can go below zero.
    /// </summary>
    float timeForAd = 300f;
    public float adTrackerTime { get; private set; }

    void Awake()
    {
        // -1 is SleepTimeout.NeverSleep, so the screen does not dim during play.
        Screen.sleepTimeout = -1;

        // Includes this object when it carries the tag, so a count under two means no earlier copy
        // exists.
        GameObject[] globalVars = GameObject.FindGameObjectsWithTag("GlobalVariables");

        funkObjects = FindObjectsOfType<SpritePulse>();
        currentSpeechBubble = Instantiate(speechBubbleObject, new Vector3(0, 0, 0), Quaternion.identity);
      
        // A missing key counts as on; only a stored 0 turns bubbles off.
        if (PlayerPrefs.HasKey("SpeechBubblesOn") && PlayerPrefs.GetInt("SpeechBubblesOn") == 0)
        {
            speechBubblesOn = false;
        }
        else
        {
            speechBubblesOn = true;
        }

        if (PlayerPrefs.HasKey("MasterVolume"))
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("MasterVolume");
        }

        if (globalVars.Length < 2)
        {
            
            // Kept across loads so the music and the static state carry on between scenes.
            DontDestroyOnLoad(gameObject);

            instance = this;

            cannonKills = 0;
            moverKills = 0;
            spikeKills = 0;

            adTrackerTime = timeForAd;

            if (songList.Length > 0)
            {
                // Starts at -1 so the increment in PlayNextSong lands on index 0 of the freshly
                // shuffled list.
                audioTrackNumber = -1;
                ShuffleMusic();
                PlayNextSong();
            }

            InitializeGooglePlay();
        }

        else
        {
            Destroy(gameObject);
        }

        // Runs in both branches, so a copy that is being destroyed still refreshes playableArea
        // from its own scene's grid sprite.
        if(gridSprite)
            playableArea = gridSprite.bounds;
    }

    void InitializeGooglePlay()
    {
        // Activate makes Play Games the Social.Active platform, so the Authenticate call below
        // goes to it; the result is only logged.
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Signed In Successfully");
            }
            else
            {
                Debug.Log("Failed To Sign In");
            }
        });
    }

    void Update ()
    {
        AudioSource localAudio = GetComponent<AudioSource>();

        adTrackerTime -= Time.deltaTime;

        // Only playing time counts down, so a song paused through PauseResumeSong is not skipped
        // when it resumes.
        if (localAudio.isPlaying)
        {
            songDuration -= Time.deltaTime;
        }

        // Advances when the countdown runs out; an empty songList, as in Awake, plays nothing.
        if (songDuration <= 0 && songList.Length > 0)
        {
            PlayNextSong();
        }

        if (Input.GetButtonDown("FunkMode"))
            graphicsSetting = GraphicsSetting.Funk;

        if (Input.GetButtonDown("Back"))
        {
            SceneManager.LoadScene("LevelSelector");
            StartCoroutine("SetActiveScene", SceneManager.GetSceneByName("LevelSelector"));
        }

        // KeyCode.Escape is the Android back button; it acts only while androidFocusMenu is unset
        // or destroyed, opening the menu from any other scene and quitting from MenuScene.
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android && !androidFocusMenu)
        {
            if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName("MenuScene"))
            {
                Menu();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    void FixedUpdate()
    {
        // The game clock stands still while the grid moves or is off its section, so no ticks
        // build up during a shift.
        if (GridSystem.instance && GridSystem.instance.IsSwopping())
            return;

        // Inside FixedUpdate, Time.deltaTime is the fixed step; at Unity's default 0.02 the 13th
        // step reaches 0.26, fires a tick and leaves 0.01 toward the next.
        frameTracker += Time.deltaTime;
        if (frameTracker >= frameRate)
        {
            frameTracker -= frameRate;

            // Searched again on every tick, so runners created or destroyed since the last one are
            // included.
            frameRunners = FindObjectsOfType<FrameRunner>();

            foreach (FrameRunner curRunner in frameRunners)
            {
                curRunner.SendMessage("GameUpdate", SendMessageOptions.DontRequireReceiver);
            }

            // A second pass, so every runner has run GameUpdate before any runs LateGameUpdate.
            foreach (FrameRunner curRunner in frameRunners)
            {
                curRunner.SendMessage("LateGameUpdate", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Seconds left until the next tick; InputArrow uses it to line its repeats up with the clock.
    /// </summary>
    public float TimeToNextFrame()
    {
       return frameRate - (float)frameTracker;
    }

    /// <summary>
    /// Fisher–Yates shuffle: position i swaps with a random index from i to the end (the int
    /// Random.Range excludes its upper bound), so every order is equally likely.
    /// </summary>
    void ShuffleMusic()
    {
        for(int i = 0;i < songList.Length;i++)
        {
            AudioClip tempClip = songList[i];
            int random = Random.Range(i, songList.Length);
            songList[i] = songList[random];
            songList[random] = tempClip;
        }
    }

    public void PauseResumeSong(bool paused)
    {
        AudioSource localAudio = GetComponent<AudioSource>();

        if (paused)
        {
            localAudio.Pause();
        }
        else
        {
            localAudio.UnPause();
        }

    }

    /// <summary>
    /// The first press restarts the current track; a press within doubleTapThreshold of the last
    /// one moves back one, wrapping from index 0 to the last clip. Each press rearms the window, so
    /// quick repeated presses keep stepping back.
    /// </summary>
    public void PrevSong()
    {
        AudioSource localAudio = GetComponent<AudioSource>();

        if (previousSongDoubleTap)
        {
            audioTrackNumber--;
            if (audioTrackNumber < 0)
            {
                audioTrackNumber = songList.Length - 1;
            }
        }

        localAudio.Stop();
        localAudio.clip = songList[audioTrackNumber];
        localAudio.Play();
        previousSongDoubleTap = true;
        CancelInvoke("NoDoubleTap");
        Invoke("NoDoubleTap", doubleTapThreshold);
        // Restarts Update's countdown so the next song waits out the full clip length.
        songDuration = songList[audioTrackNumber].length;
    }

    void NoDoubleTap()
    {
        CancelInvoke("NoDoubleTap");
        previousSongDoubleTap = false;
    }

    public void PlayNextSong()
    {
        audioTrackNumber++;

        // Wraps to the start after the last clip, keeping the same shuffled order.
        if (songList.Length <= audioTrackNumber)
        {
            audioTrackNumber = 0;
        }

        AudioSource localAudio = GetComponent<AudioSource>();

        localAudio.Stop();
        localAudio.clip = songList[audioTrackNumber];
        localAudio.Play();
        songDuration = songList[audioTrackNumber].length;
    }

    /// <summary>
    /// Unity calls this with the loaded scene's build index. Kill counters restart for each scene,
    /// and the SpritePulse list is rebuilt from the new scene before the graphics setting is
    /// applied to it.
    /// </summary>
    void OnLevelWasLoaded(int l)
    {
        cannonKills = 0;
        moverKills = 0;
        spikeKills = 0;

        funkObjects = FindObjectsOfType<SpritePulse>();
        ApplyGraphicsSetting();
        GameObject levelTextObject = GameObject.Find("LevelText");
        Text levelText = levelTextObject ? levelTextObject.GetComponent<Text>() : null;
        if(levelText)
        {
            // Build indices 0 and 1 show no level text; above that the label uses the static
            // level, so LoadLevel(4) stores level 5 and shows "Level 4".
            if (l > 1)
            {
                PlayerPrefs.SetInt("level", level);
                levelText.text = "Level " + (level - 1);
            }
            else
                levelText.text = string.Empty;
        }
    }

    public void LoadLevel(int l)
    {
        level = (l + 1);
        SceneManager.LoadScene(level);

        StartCoroutine("SetActiveScene", SceneManager.GetSceneByBuildIndex(level));
    }

    public void RestartLevel()
    {
        SceneManager.LoadScene(level);

        StartCoroutine("SetActiveScene", SceneManager.GetSceneByBuildIndex(level));
    }

    public void NextLevel()
    {
        if (level < noOfLevels + 1)
        {
            level++;
            SceneManager.LoadScene(level);

            StartCoroutine("SetActiveScene", SceneManager.GetSceneByBuildIndex(level));
        }
        else
        {
            SceneManager.LoadScene("WinScene");

            StartCoroutine("SetActiveScene", SceneManager.GetSceneByName("WinScene"));
        }
    }

    public void Menu()
    {
        SceneManager.LoadScene("MenuScene");
        StartCoroutine("SetActiveScene", SceneManager.GetSceneByName("MenuScene"));
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void SetGraphicsSettings(GraphicsSetting gS)
    {
        graphicsSetting = gS;
        // Saved as its integer value under the key "Graphics".
        PlayerPrefs.SetInt("Graphics", (int)graphicsSetting);
        ApplyGraphicsSetting();
    }

    /// <summary>
    /// Hands the setting in force to the pulses of the loaded scene.
    /// </summary>
    void ApplyGraphicsSetting()
    {
        // Searches the scene again when the cached list is empty.
        if (funkObjects.Length <= 0)
        {
            funkObjects = FindObjectsOfType<SpritePulse>();
        }

        foreach (SpritePulse curSprite in funkObjects)
        {
            // Fastest hands the setting over and then disables the pulse; other settings re-enable
            // the pulse before handing the setting over.
            if (graphicsSetting == GraphicsSetting.Fastest)
            {
                curSprite.SetGraphicsSetting(graphicsSetting);
                curSprite.enabled = false;
            }
            else
            {
                curSprite.enabled = true;
                curSprite.SetGraphicsSetting(graphicsSetting);
            }
        }
    }

    public void ToggleSpeechBubbles()
    {
        speechBubblesOn = !speechBubblesOn;

        // Stored as 1 or 0, the form Awake reads back.
        if (speechBubblesOn)
        {
            PlayerPrefs.SetInt("SpeechBubblesOn", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SpeechBubblesOn", 0);
        }
    }

    public void ResetAdTimer ()
    {
        adTrackerTime = timeForAd;
    }

    public AudioClip GetCurrentAudioClip(){
        return songList [audioTrackNumber];
	}

    /// <summary>
    /// SceneManager.LoadScene does not finish within the call, so the new scene is made active only
    /// after waiting to the end of the frame.
    /// </summary>
    IEnumerator SetActiveScene(Scene s)
    {
        yield return new WaitForEndOfFrame();
        SceneManager.SetActiveScene(s);
    }
}
