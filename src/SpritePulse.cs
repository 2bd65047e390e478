/*
 * Pulses a sprite's colour by lerping it every late update toward a target chosen on a timer.
 * Normally the target is the original colour brightened by up to positivePulseRange. In Funk mode,
 * when allowed, the target drifts randomly and grows stronger and changes faster the closer the
 * player is. The Low setting stops the timer and holds one target.
 */
using UnityEngine;

public class SpritePulse : MonoBehaviour {
    [SerializeField]
    private float positivePulseRange = 0.05f;

    [SerializeField]
    private bool canFunk;

    private Color colourTarget = Color.white;
    private SpriteRenderer sprite;
    private Color origColor;

    public GraphicsSetting graphicSetting;

	private void Start () {
        InitializeSprite();
	}

	private void LateUpdate () {
	    if (sprite)
	    {
	        // Moving 15% of the remaining gap each frame gives a smooth approach whose speed
	        // depends on frame rate.
	        sprite.color = Color.Lerp(sprite.color, colourTarget, 0.15f);
	    }
    }

	private void InitializeSprite()
	{
	    // This guard lets SetGraphicsSetting call in before Start without starting a second timer.
	    if (sprite) { return; }

	    sprite = GetComponent<SpriteRenderer>();
	    if (sprite)
	    {
	        origColor = sprite.color;
	        colourTarget = origColor;
	        if (canFunk && graphicSetting == GraphicsSetting.Funk)
	        {
	            InvokeRepeating("ChangeColourTarget", 0.3f, 0.3f);
	        }
	        else
	        {
	            // A random repeat rate from 0.5 to 1 second keeps sprites from pulsing in step.
	            InvokeRepeating("ChangeColourTarget", 1.0f, Random.Range(0.5f, 1.0f));
	        }
	    }
	}

    public void SetGraphicsSetting(GraphicsSetting gS)
    {
        graphicSetting = gS;
        InitializeSprite();
        ChangeColourTarget();
        if (graphicSetting == GraphicsSetting.Low)
        {
            CancelInvoke("ChangeColourTarget");
            // The colour snaps straight to the target, since no further targets will be chosen.
            sprite.color = colourTarget;
        }
        else if (canFunk && graphicSetting == GraphicsSetting.Funk)
        {
            CancelInvoke("ChangeColourTarget");
            InvokeRepeating("ChangeColourTarget", 0.3f, 0.3f);
        }
        else
        {
            CancelInvoke("ChangeColourTarget");
            InvokeRepeating("ChangeColourTarget", 1.0f, Random.Range(0.5f, 1.0f));
        }
    }

    void ChangeColourTarget()
    {
        if (sprite)
        {
            if (canFunk && graphicSetting == GraphicsSetting.Funk)
            {
                Color c = sprite.color;
                // cameraDist is 1 at the player and 0 from 10 units away; at 4 units it is 0.6, so
                // each channel is clamped to the range 0.4 to 0.6.
                float cameraDist = 1 - Mathf.Clamp(Vector2.Distance(transform.position, PlayerController.instance.transform.position) / 10, 0, 1);
                c.r = Mathf.Clamp(c.r + Random.Range(-0.25f, 0.25f), 0.4f, Mathf.Max(0.4f, cameraDist));
                c.g = Mathf.Clamp(c.g + Random.Range(-0.25f, 0.25f), 0.4f, Mathf.Max(0.4f, cameraDist));
                c.b = Mathf.Clamp(c.b + Random.Range(-0.25f, 0.25f), 0.4f, Mathf.Max(0.4f, cameraDist));
                colourTarget = Color.Lerp(origColor, c, cameraDist);
                CancelInvoke("ChangeColourTarget");
                // The timer restarts with a period of a quarter of cameraDist, e.g. 0.15 seconds
                // at 4 units, so nearby sprites change faster.
                InvokeRepeating("ChangeColourTarget", cameraDist * 0.25f, cameraDist * 0.25f);
            }
            else
            {
                Color c = origColor;
                // Adding white raises every channel, alpha included, by the same random amount.
                c += Color.white*Random.Range(0.0f, positivePulseRange);
                colourTarget = c;
            }
        }
    }
}
