/*
 * Shows one shared speech bubble above a given transform for two seconds. Each frame it flips its
 * scale so it mirrors toward the camera side of its parent. A static counter, set back to zero on
 * hide, lets callers check whether a new bubble may be spawned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private Image image;

	private static int bubblesOnScreen = 0;

	public static SpeechBubble instance;

	private void Start()
	{
		image = GetComponent<Image>();
	    if (!instance)
	    {
	        instance = this;
	        bubblesOnScreen = 0;
	        DontDestroyOnLoad(this.gameObject);
	    }
	}

	private void Update()
	{
	    if (transform.parent)
	    {
	        Vector3 camPos = Camera.main.transform.position;
	        Vector2 objPos = transform.position;

	        Vector3 q = transform.localScale;
	        q.x = Mathf.Sign(objPos.x - camPos.x) * Mathf.Abs(q.x) *
	              Mathf.Sign(transform.parent.lossyScale.x);
	        q.y = Mathf.Sign(camPos.y - objPos.y) * Mathf.Abs(q.x) *
	              Mathf.Sign(transform.parent.lossyScale.y);
	        transform.localScale = q;

	        q = text.transform.localScale;
	        q.x = Mathf.Sign(objPos.x - camPos.x) * Mathf.Abs(q.x);
	        q.y = Mathf.Sign(camPos.y - objPos.y) * Mathf.Abs(q.x);
	        text.transform.localScale = q;

	        // Y Positioning

	        if (transform.localScale.y > 0)
	        {
	            // A positive y scale means the camera is above the object, so the bubble sits 0.4
	            // above its parent; otherwise it sits 0.4 below.
	            transform.localPosition = new Vector3(0, 0.4f, 0);
	        }
	        else
	        {
	            transform.localPosition = new Vector3(0, -0.4f, 0);
	        }
	    }
	}

	public void InitiateBubble(Transform t, string s, Color textColour, Color bubbleColour)
	{
		// A transform more than 7.5 units from the camera gets no bubble, and the counter stays
		// unchanged.
		if (Vector2.Distance(Camera.main.transform.position, t.position) > 7.5f)
		{
			return;
		}

		transform.position = t.position + new Vector3(0, 0.4f , 0);
		transform.SetParent(t);
		gameObject.SetActive(true);

		bubblesOnScreen++;


		text.text = s;
		text.color = textColour;
		image.color = bubbleColour;
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (text.preferredWidth * 0.02f + 0.5f, text.preferredHeight * 0.02f + 0.5f);

		// HideBubble runs after 2 seconds and sets the counter back to zero, allowing the next
		// bubble.
		Invoke ("HideBubble", 2.0f);
	}

	public void HideBubble()
	{
		bubblesOnScreen = 0;
		gameObject.SetActive (false);
	}

	public static bool SpeechBubbleCanBeSpawned()
	{
		// A bubble may spawn only when none is shown and speech bubbles are switched on globally.
		return ((bubblesOnScreen == 0) && GlobalVariables.speechBubblesOn);
	}
}
