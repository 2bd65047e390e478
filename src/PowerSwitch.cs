/*
 * A switch the player flips by entering its trigger. It swaps its sprite, plays a sound, may show
 * a speech bubble, inverts the persistence of each PersistentObject sharing its persistentIndex
 * and reverses each listed conveyor belt. A switch marked as the introducing unit shows an intro
 * bubble two seconds after start, unless a switch has already been introduced.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerSwitch : MonoBehaviour
{
    [SerializeField]
    private bool on = true;
    private SpriteRenderer sprite;
    [SerializeField]
    private Sprite[] sprites = new Sprite[2];
    [SerializeField]
    private AudioClip switchSound;
    private PersistentObject[] persistents;
    [SerializeField]
    private int persistentIndex;
    [SerializeField]
    private ConveyorBelt[] conveyorBelts = new ConveyorBelt[0];
    [SerializeField]
    protected string initializationSpeech;
    [SerializeField]
    protected Color textBubbleColour = Color.black;
    [SerializeField]
    protected Color bubbleColour = Color.white;
    [SerializeField]
    protected string[] speechBubblePowerOnText = new string[0];
    [SerializeField]
    protected string[] speechBubblePowerOffText = new string[0];
    /// <summary>
    /// Static, so every switch shares it; it is set only once an intro bubble has actually been
    /// shown.
    /// </summary>
    public static bool beenIntroduced;
    [SerializeField]
    private bool introducingUnit;
    private AudioSource AS;
	// Use this for initialization
	void Start ()
    {
        sprite = GetComponent<SpriteRenderer>();
        if (on == true)
        {
            sprite.sprite = sprites[0];
        }
        else
        {
            sprite.sprite = sprites[1];
        }
        // Linked objects are gathered once here; objects created later are not switched.
        PersistentObject[] powerObjects = FindObjectsOfType<PersistentObject>();
        List<PersistentObject> pObjects = new List<PersistentObject>();
        foreach (PersistentObject p in powerObjects)
        {
            if (p.persistentIndex == persistentIndex)
            {
                pObjects.Add(p);
            }
        }
        persistents = pObjects.ToArray();
        AS = SoundEffectAudio.audioSource;
        if (beenIntroduced == false && introducingUnit == true && initializationSpeech != string.Empty)
        {
            Invoke("Introduce", 2.0f);
        }
    }
    protected virtual void Introduce()
    {
        if (SpeechBubble.SpeechBubbleCanBeSpawned())
        {
            // If no bubble can spawn at that moment, the flag stays false and the single Invoke is
            // not repeated.
            beenIntroduced = true;
            SpeechBubble.instance.InitiateBubble(transform, initializationSpeech, textBubbleColour, bubbleColour);
        }
    }
	
    void Switch()
    {
        on = !on;
        if (AS && switchSound)
        {
            AS.PlayOneShot(switchSound);
        }
        if (on == true)
        {
            sprite.sprite = sprites[0];
            // Random.Range(0, 100) yields 0..99, so 0..24 is a 25% chance.
            if (SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 24)
            {
                SpeechBubble.instance.InitiateBubble(transform, speechBubblePowerOnText[Random.Range(0, speechBubblePowerOnText.Length)],
                                                     textBubbleColour, bubbleColour);
            }
        }
        else
        {
            sprite.sprite = sprites[1];
            if (SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 24)
            {
                SpeechBubble.instance.InitiateBubble(transform, speechBubblePowerOffText[Random.Range(0, speechBubblePowerOffText.Length)],
                                                     textBubbleColour, bubbleColour);
            }
        }
        for(int i = 0; i < persistents.Length; ++i)
        {
            // Each object is inverted on its own, so linked objects in mixed states stay mixed.
            persistents[i].ChangePersistence(!persistents[i].GetPersistence());
        }
        for (int i = 0; i < conveyorBelts.Length; ++i)
        {
            conveyorBelts[i].ReverseDirection();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Switch();
        }
    }
}
