/*
 * A door driven by OpenDoor and CloseDoor messages, with each change applied on the next game
 * update. While open it shows the second sprite and disables its collider and highlight. Closing
 * re-enables both at once but takes two updates to show the closed sprite.
 */
using UnityEngine;

public class Door : FrameRunner {
    [SerializeField]
    private Sprite[] doorSprites;
    SpriteRenderer sprite;
    bool doorOpen;
    bool closing;
    GameObject pHighlight;

    protected override void Start() {
        base.Start();
        sprite = GetComponent<SpriteRenderer>();
        foreach (Transform t in transform) {
            if (t.CompareTag("PersistentHighlight")) {
                pHighlight = t.gameObject;
            }
        }
    }

    protected override void GameUpdate() {
        base.GameUpdate();
        if (doorOpen) {
            sprite.sprite = doorSprites[1];
            // On the first update after CloseDoor the open sprite still shows and doorOpen clears
            // here. The following update resets closing and shows the closed sprite.
            if (closing) {
                doorOpen = false;
            } else {
                GetComponent<Collider2D>().enabled = false;
                if (pHighlight) {
                    pHighlight.SetActive(false);
                }
            }
        } else {
            closing = false;
            sprite.sprite = doorSprites[0];
        }
    }

    void OpenDoor() {
        doorOpen = true;
    }

    void CloseDoor() {
        closing = true;
        GetComponent<Collider2D>().enabled = true;
        if (pHighlight) {
            pHighlight.SetActive(true);
        }
        doorOpen = true;
    }

    public bool isClosed() {
        // During that in-between update the door still reports open.
        if (doorOpen) {
            return false;
        }
        return true;
    }
}
