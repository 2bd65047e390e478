/*
 * Runs the level's reveal and close effect. It sits at a fixed camera position, spawns a 7 by 10
 * grid of blockers, and uncovers one at random every 0.02 seconds while a rising tick plays;
 * Update shrinks each uncovered blocker until it hides, and the grid arrows appear once all 70 are
 * done. EndLevel reactivates the blockers and repeats the random order, Update now grows them, and
 * when all 70 are full the score menu opens half a second later.
 */
using UnityEngine;
using System.Collections;

public class ForceCameraAlign : MonoBehaviour {
    
    [SerializeField]
    private AudioClip tickSound;
    [SerializeField]
    private GameObject backgroundBlockerPrefab;
    private int revealCounter;
    private int finishCounter;

    /// <summary>
    /// Each array has one slot per blocker, indexed y * 7 + x.
    /// </summary>
    private GameObject[] backgroundBlockers = new GameObject[70];
    private bool[] revealTracker = new bool[70];
    private bool[] finishTracker = new bool[70];

    private float blockRevealTime = 0.02f;
    private bool endLevel;
    private GridSystem gridSystem;
    private bool blockersInstantiated;
    private AudioSource AS;

    // Use this for initialization
    void Start () {
        gridSystem = GridSystem.instance;
        transform.position = new Vector3(-15f, 15.59f, -20);
        InstantiateBlockers();
        if (tickSound) {
            AS = gameObject.AddComponent<AudioSource>();
        }
    }

    public void InstantiateBlockers() {
        // This guard keeps a second call from duplicating the grid or its repeating timers.
        if (blockersInstantiated) { return; }
        blockersInstantiated = true;
        // Rows run x from 3 down to -3 and y from -4.59 up to 4.41 in local space.
        Vector3 pos = new Vector3(3f, -4.59f, 10f);
        for (int y = 0; y < 10; y++) {
            for (int x = 0; x < 7; x++) {
                backgroundBlockers[(y * 7) + x] = Instantiate(backgroundBlockerPrefab, Vector3.zero, Quaternion.identity);
                backgroundBlockers[(y * 7) + x].transform.parent = transform;
                backgroundBlockers[(y * 7) + x].transform.localPosition = pos;
                pos.x -= 1;
            }
            pos.y += 1f;
            pos.x = 3f;
        }
        InvokeRepeating("RevealBlock", blockRevealTime, blockRevealTime);
        StartCoroutine("RepeatTick", true);
    }

    private void Update() {
		for (int i = 0; i < backgroundBlockers.Length; i++) {
            if (revealTracker[i] && backgroundBlockers[i] && backgroundBlockers[i].activeInHierarchy) {
                if (!endLevel) {
                    Vector3 newScale = backgroundBlockers[i].transform.localScale;
                    // Shrinks by 200 a second, not below zero; the block hides at 2.
                    newScale.x = Mathf.Max(0, newScale.x - Time.deltaTime * 200f);
                    newScale.y = Mathf.Max(0f, newScale.y - Time.deltaTime * 200f);
                    backgroundBlockers[i].transform.localScale = newScale;
                    if (newScale.x <= 2f) {
                        backgroundBlockers[i].SetActive(false);
                    }
                } else {
                    if (!finishTracker[i]) {
                        Vector3 newScale = backgroundBlockers[i].transform.localScale;
                        // Grows by 200 a second up to 100; the block counts as finished at 98.
                        newScale.x = Mathf.Min(100f, newScale.x + Time.deltaTime * 200f);
                        newScale.y = Mathf.Min(100f, newScale.y + Time.deltaTime * 200f);
                        backgroundBlockers[i].transform.localScale = newScale;
                        if (newScale.x >= 98f) {
                            finishCounter++;
                            finishTracker[i] = true;
                            // finishTracker makes each block count only once, so the 70th finished
                            // block is what schedules the score menu.
                            if (finishCounter >= 70) {
                                Invoke("RevealScoreScreen", 0.5f);
                            }
                        }
                    }
                }
            }
        }
	}

    void RevealBlock() {
        // Tries random indices first. After more than 20 misses, it takes the first unrevealed
        // index by a linear scan.
        int v = Random.Range(0, 70);
        int inc = 0;
        while (revealTracker[v]) {
            v = Random.Range(0, 70);
            inc++;
            if (revealTracker[v] && inc > 20) {
                for (int i = 0; i < backgroundBlockers.Length; i++) {
                    if (!revealTracker[i]) {
                        v = i;
                        break;
                    }
                }
            }
        }
        revealTracker[v] = true;
        revealCounter++;
        // At one pick every 0.02 seconds, all 70 take about 1.4 seconds. Arrows show only when the
        // opening reveal finishes.
        if (revealCounter >= 70) {
            CancelInvoke("RevealBlock");
            if (!endLevel) {
                gridSystem.ShowArrows();
            }
        }
    }

    IEnumerator RepeatTick(bool reveal) {
        float volume = 0.33f;
        float pitch = 0.2f;
        // For the closing run, the pitch starts as many steps up as there are ticks in the
        // 1.4-second reveal, so the falling steps end near 0.2. A 0.1-second clip gives 14 steps
        // and a starting pitch of 1.25.
        if (!reveal && tickSound) { pitch += 0.075f * (blockRevealTime * 70 / tickSound.length); }
        if (tickSound) {
            yield return new WaitForEndOfFrame();
            // Ticks once per clip length for as long as RevealBlock keeps repeating, raising the
            // volume by 0.066 each tick.
            while (IsInvoking("RevealBlock")) {
                AS.pitch = pitch;
                AS.PlayOneShot(tickSound, volume);
                volume += .066f;
                if (reveal) {
                    pitch += .075f;
                } else {
                    pitch -= .075f;
                }
                yield return new WaitForSeconds(tickSound.length);
            }
        }
    }

    public void EndLevel() {
        endLevel = true;
        // Resetting the count and the reveal flags lets RevealBlock pick all 70 blocks again.
        revealCounter = 0;
        GearButton.instance.gameObject.SetActive(false);
        gridSystem.HideArrows();
        for (int i = 0; i < backgroundBlockers.Length; i++) {
            revealTracker[i] = false;
            backgroundBlockers[i].SetActive(true);
        }
        InvokeRepeating("RevealBlock", blockRevealTime, blockRevealTime);
        StartCoroutine("RepeatTick", false);
    }

    void RevealScoreScreen() {
        GameObject ScoreMenu = GameObject.FindObjectOfType<UIEffects>().ScoreMenu;
        ScoreMenu.SetActive(true);
    }
}
