/*
 * After BeginLerp, each frame slides the panel left by 15% of Screen.width, as its target is
 * always one screen width further on; at width 1080 that is 162 units a frame.
 */
using UnityEngine;

public class InstructionPanel : MonoBehaviour
{
    bool lerpOn;

    void Update ()
    {
	    if (lerpOn)
        {
            RectTransform rt = (RectTransform)transform;
            Vector2 targetPos = rt.anchoredPosition - new Vector2(Screen.width, 0);
            rt.anchoredPosition = Vector2.Lerp (rt.anchoredPosition, targetPos, 0.15f);
        }
	}

    public void BeginLerp()
    {
        lerpOn = true;
    }
}
