using UnityEngine;

public class Spikes : FrameRunner {	//C# CLASS

    [SerializeField]
    private float spikeUpFrames = 4.0f, spikeDownFrames = 4.0f;         //How many frames before toggling spikes on/off

    private int frameCounter;

    [SerializeField]
    private AudioClip spikeSound;

    private AudioSource AS;

    /// <summary>
    /// Static, so all spikes share one cooldown and never overlap the clip. The timer is measured
    /// from level load; a time from a level that ran longer opens the gate.
    /// </summary>
    private static float lastSoundTime;

	private bool spikesUp = true;

    [SerializeField]
    private Sprite[] spikeSprites;

    private SpriteRenderer sprite;

    /// <summary>
    /// C# METHOD - OVERRIDEs FrameRunner Start (INHERITED)
    ///
    /// Start of the spike and collider settings. Components are also retrieved.
    /// </summary>
    protected override void Start()
    {
        base.Start();
		sprite = GetComponent<SpriteRenderer>();										//Sprite object itself is retreived from component
		// Spikes start harmless even though spikesUp starts true. The first toggle then lowers
		// them.
		GetComponent<Collider2D>().enabled = false;		//Collider is then disabled
        AS = SoundEffectAudio.audioSource;												//Shared sound effect AudioSource
    }

    /// <summary>
    /// C# METHOD - OVERRIDEs FrameRunner GameUpdate (INHERITED)
    /// </summary>
    protected override void GameUpdate()
    {
        base.GameUpdate();
        frameCounter++;
        if ((spikesUp && frameCounter >= spikeUpFrames) || (!spikesUp && frameCounter >= spikeDownFrames))
        {
            frameCounter = 0;
            if (spikesUp)
            {
                SpikesDown();
            }
            else
            {
                SpikesUp();
            }

            // Only spikes within 8 units of the player make a sound.
            if (spikeSound && AS && ((Time.timeSinceLevelLoad - lastSoundTime) >= spikeSound.length || Time.timeSinceLevelLoad < lastSoundTime) && Vector2.Distance(PlayerController.instance.transform.position, transform.position) <= 8.0f)
            {
                lastSoundTime = Time.timeSinceLevelLoad;
                AS.PlayOneShot(spikeSound);
            }
        }
    }

    private void SpikesUp()
    {
        CancelInvoke("SpikesUp");
        // While the grid is shifting, the collider is left unchanged. ResetCollision can restore
        // it to match spikesUp afterwards.
        if (!GridSystem.instance.moving)
        {
            GetComponent<Collider2D>().enabled = true;
        }

        // Index 0 is the down sprite and index 1 is the up sprite, so the array needs at least two
        // entries.
        sprite.sprite = spikeSprites[1];
        spikesUp = true;
    }

    private void SpikesDown()
    {
        CancelInvoke("SpikesDown");

        if (!GridSystem.instance.moving)
        {
            GetComponent<Collider2D>().enabled = false;
        }

        sprite.sprite = spikeSprites[0];
        spikesUp = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            GlobalVariables.spikeKills += 1;
            other.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);

            // 33% chance, and only when no other bubble is showing.
            if (SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 32)
            {
                SpeechBubble.instance.InitiateBubble(this.transform, speechBubbleText[Random.Range(0, speechBubbleText.Length)], textBubbleColour, bubbleColour);
            }
        }
    }

    public void EnableCollision()
    {
        GetComponent<Collider2D>().enabled = true;
    }

    public void ResetCollision()
    {
        if (spikesUp)
        {
            GetComponent<Collider2D>().enabled = true;
        }
        else
        {
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
