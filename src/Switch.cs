/*
 * Opens the paired door when anything enters the switch trigger, and closes it once that presser
 * is more than half a unit away. When the entrant is the paired block, it moves to layer 8 and is
 * told to save its checkpoint and react to finding the switch.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
	[SerializeField]
	private Collider2D pairedBlock;
	[SerializeField]
	private GameObject pairedDoor;

	private Transform presserTransform;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other == pairedBlock)
		{
			pairedBlock.gameObject.layer = 8; //Pushable Blocks
			pairedBlock.SendMessage("SetCheckPoint", SendMessageOptions.DontRequireReceiver);
            pairedBlock.SendMessage("FoundSwitch", SendMessageOptions.DontRequireReceiver);
		}

		// Only the most recent entrant is tracked, and its distance alone decides when the door
		// closes.
		presserTransform = other.transform;
		pairedDoor.SendMessage("OpenDoor", SendMessageOptions.DontRequireReceiver);
	}

	private void Update()
	{
		if (presserTransform && Vector2.Distance(presserTransform.position, transform.position) > 0.5f)
		{
			presserTransform = null;
			pairedDoor.SendMessage("CloseDoor", SendMessageOptions.DontRequireReceiver);
		}
	}
}
