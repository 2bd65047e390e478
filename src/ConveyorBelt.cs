/*
 * A conveyor tile that also runs in edit mode. In the editor it shows the still sprite for its
 * direction; in play it picks an animator controller instead. In both cases a left direction
 * mirrors the x scale, and reversing swaps to the opposite direction while alternating between the
 * normal and reversed animation sets.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ConveyorBelt : FrameRunner {
    Animator anim;

    [SerializeField]
    private SpriteRenderer sprite;
    [SerializeField]
    private Direction direction;
    bool reversed = false;

    [SerializeField]
    private Sprite[] sprites = new Sprite[4];
    [SerializeField]
    private RuntimeAnimatorController[] animations = new RuntimeAnimatorController[4];
    [SerializeField]
    private RuntimeAnimatorController[] reversedAnimations = new RuntimeAnimatorController[4];

    // Use this for initialization
    protected override void Start() {
        // Animator setup and the base start run only in play. Edit mode only refreshes the sprite
        // and scale in Update.
        if (Application.isPlaying) {
            base.Start();
            anim = GetComponent<Animator>();
            anim.runtimeAnimatorController = animations[(int)direction];
            Vector3 scale = transform.localScale;
            if (direction == Direction.left) { scale.x = Mathf.Abs(scale.x) * -1f; } else { scale.x = Mathf.Abs(scale.x); }
            transform.localScale = scale;
        }
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
        if (!Application.isPlaying) {
            sprite.sprite = sprites[(int)direction];
            Vector3 scale = transform.localScale;
            if (direction == Direction.left) { scale.x = Mathf.Abs(scale.x) * -1f; } else { scale.x = Mathf.Abs(scale.x); }
            transform.localScale = scale;
        }
    }

    /// <summary>
    /// Sends its direction to every collider overlapping its bounds except itself and projectiles.
    /// Receivers without SetConveyorDirection ignore the message.
    /// </summary>
    void UpdateConveyorCollision() {
        Vector2 size = GetComponent<Collider2D>().bounds.extents;
        Collider2D[] cols = Physics2D.OverlapAreaAll((Vector2)transform.position - size, (Vector2)transform.position + size);
        foreach (Collider2D col in cols) {
            if (col != GetComponent<Collider2D>() && !col.CompareTag("Projectile")) {
               col.SendMessage("SetConveyorDirection", direction, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void ReverseDirection() {
        if (direction == Direction.left) {
            direction = Direction.right;
        } else if (direction == Direction.right) {
            direction = Direction.left;
        } else if (direction == Direction.up) {
            direction = Direction.down;
        } else if (direction == Direction.down) {
            direction = Direction.up;
        }

        // The reversed flag flips on each call. A belt going right becomes left with
        // reversedAnimations[0], and a second call returns it to right with animations[1].
        reversed = !reversed;
        if (reversed) {
            anim.runtimeAnimatorController = reversedAnimations[(int)direction];
        } else {
            anim.runtimeAnimatorController = animations[(int)direction];
        }
        Vector3 scale = transform.localScale;
        if (direction == Direction.left) { scale.x = Mathf.Abs(scale.x) * -1f; } else { scale.x = Mathf.Abs(scale.x); }
        transform.localScale = scale;
    }

    public Direction GetDirection() {
        return direction;
    }
}
