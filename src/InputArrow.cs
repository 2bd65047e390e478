/*
 * Turns presses on an on-screen arrow into player moves: ClickDown maps 0 to 3 onto left, right,
 * up and down, sends one move at once, then repeats it every game tick until ClickUp.
 */
using UnityEngine;

public class InputArrow : MonoBehaviour 
{
    GameObject player;
    Vector2 dir;

	void Start () 
    {
        player = GameObject.FindGameObjectWithTag("Player");
	}

    public void ClickDown(int direction)
    {
        switch (direction)
        {
            case 0:
                dir = Vector2.left;
                break;
            case 1:
                dir = Vector2.right;
                break;
            case 2:
                dir = Vector2.up;
                break;
            case 3:
                dir = Vector2.down;
                break;
        }

        // A held repeat keeps its timing, but each repeat reads dir, so a new direction still
        // takes effect.
        if (!IsInvoking("SendMessageToPlayer"))
        {
            SendMessageToPlayer();
			// The first repeat comes 0.02 s before the tick after next: with 0.1 s to the next
			// tick, 0.1 - 0.02 + 0.25 = 0.33 s, then every 0.25 s.
			InvokeRepeating("SendMessageToPlayer", GlobalVariables.instance.TimeToNextFrame() - 0.02f + GlobalVariables.frameRate, GlobalVariables.frameRate);
        }

        player.SendMessage("ReceiveTapInput", SendMessageOptions.DontRequireReceiver);
    }

    public void ClickUp()
    {
        CancelInvoke("SendMessageToPlayer");
    }

    public void SendMessageToPlayer()
    {
        player.SendMessage("AddToMovementQueue", dir, SendMessageOptions.DontRequireReceiver);
    }
}
