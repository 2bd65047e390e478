using UnityEngine;

public class PushableBlockRespawnPoint : MonoBehaviour {

    /// <summary>
    /// When a pushable block enters, store its current position as its checkpoint
    /// </summary>
    /// <param name="other">The gameobject that enters the TriggerCollider</param>
    private void OnTriggerEnter2D(Collider2D other) {
        // Any collider tagged PushableBlock must carry a PushableBlock component, or pb is null
        // and SendMessage throws.
        if (other.CompareTag("PushableBlock"))
        {
            PushableBlock pb = other.GetComponent<PushableBlock>();
            // SendMessage is used because SetCheckPoint is private. The block's current position
            // becomes its new respawn point.
            pb.SendMessage ("SetCheckPoint", SendMessageOptions.DontRequireReceiver);
        }
    }
}
