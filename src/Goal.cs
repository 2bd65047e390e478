/*
 * Marks a level's goal: Start sets its local y to 4.41, LateUpdate rounds its world position to
 * whole units every frame, and a Player-tagged collider entering its trigger is told to stop
 * moving while the parent is asked to end the level. InitiateSpeech opens its speech bubble only
 * the first time.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    bool alreadySpoke;

    [SerializeField]
    protected string speechBubbleText;

    [SerializeField]
    protected Color textBubbleColour = Color.black;

    [SerializeField]
    protected Color bubbleColour = Color.white;

    void Start()
    {
        Vector3 pos = transform.localPosition;
        pos.y = 4.41f;
        transform.localPosition = pos;
    }

    public void InitiateSpeech()
    {

        if (!alreadySpoke)
        {
            alreadySpoke = true;
            SpeechBubble.instance.InitiateBubble(transform, speechBubbleText, textBubbleColour, bubbleColour);
        }
    }

    void LateUpdate()
    {
        Vector2 pos = transform.position;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.position = pos;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.SendMessage("DisableMovement", true, SendMessageOptions.DontRequireReceiver);
            transform.parent.SendMessage("EndLevel", SendMessageOptions.DontRequireReceiver);
        }
    }
}
