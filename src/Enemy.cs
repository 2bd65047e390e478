/*
 * Kills the player on trigger contact. When a bubble may spawn, it also shows a random line for 40
 * of the 100 outcomes (0 to 39 out of 0 to 99).
 */
using UnityEngine;

public class Enemy : FrameRunner {
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            other.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
            if (SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 39) {
                SpeechBubble.instance.InitiateBubble(transform, speechBubbleText[Random.Range(0, speechBubbleText.Length)], textBubbleColour, bubbleColour);
            }
        }
    }
}
