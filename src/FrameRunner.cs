/*
 * Base class for grid objects, holding speech bubble settings, a one-time introduction and
 * conveyor pushing. GameUpdate introduces the unit when it is near the camera and clears the
 * per-frame move flag. LateGameUpdate then pushes a movable object one unit along any conveyor
 * beneath it, and Push clamps that step to the playable area, moving only when the way is clear
 * and marking the object so it cannot move again before the next GameUpdate.
 */
using UnityEngine;

public class FrameRunner : MonoBehaviour {

    protected GlobalVariables gV;
    protected GridSystem gridSystem;
    /// <summary>
    /// The order matches vectorDirections and the per-direction arrays in subclasses, which are
    /// indexed by casting to int.
    /// </summary>
    public enum Direction {
        left,
        right,
        up,
        down
    }

    protected bool ignorePause;

    protected Vector2[] vectorDirections = new Vector2[4] {
        -Vector2.right,
        Vector2.right,
        Vector2.up,
        -Vector2.up
    };

    [SerializeField]
    protected Color textBubbleColour = Color.black;
    [SerializeField]
    protected Color bubbleColour = Color.white;
    [SerializeField]
    protected string[] speechBubbleText = new string[0];
    [SerializeField]
    protected string initializationSpeech;
    public bool beenIntroduced = false;
    [SerializeField]
    private bool introducingUnit = false;
    public bool onConveyor = false;
    public Direction conveyorDirection { get; protected set; }
    [SerializeField]
    protected bool movable = true;
    protected bool movedThisFrame;
	// Use this for initialization
	protected virtual void Start () {
        gV = FindObjectOfType<GlobalVariables>();
        gridSystem = GridSystem.instance;
	}

    /// <summary>
    /// Marks the unit introduced only when a bubble could spawn, so a blocked attempt is tried
    /// again later.
    /// </summary>
    protected virtual void Introduce() {
        if (SpeechBubble.SpeechBubbleCanBeSpawned()) {
            beenIntroduced = true;
            SpeechBubble.instance.InitiateBubble(transform, initializationSpeech, textBubbleColour, bubbleColour);
        }
    }

    // Update is called once per frame
    protected virtual void Update () {
	
	}
    
    protected virtual void LateUpdate() {

    }
    
    protected virtual void GameUpdate() {
        // Every update within 7.5 units of the camera schedules Introduce two seconds later.
        if (!beenIntroduced && introducingUnit && initializationSpeech != string.Empty) {
            if (Vector2.Distance(Camera.main.transform.position, transform.position) <= 7.5f) {
                Invoke("Introduce", 2f);
            }
        }
        movedThisFrame = false;
    }

    protected virtual void LateGameUpdate() {
        if (CanMove()) {
            Vector3 camPos = Camera.main.transform.position;
            if (Vector2.Distance(camPos, transform.position) <= 8f) {
                if (SearchForConveyors()) {
                    Push(vectorDirections[(int)conveyorDirection]);
                }
            }
        }
        // In the editor outside play, with grid snap on, rounds the position to whole units.
        if (Application.isEditor && !Application.isPlaying && gridSystem && gridSystem.snap) {
            Vector2 newPos = transform.position;
            newPos.x = Mathf.Round(newPos.x);
            newPos.y = Mathf.Round(newPos.y);
            transform.position = newPos;
        }
    }

    protected virtual bool SearchForConveyors() {
        Vector2 size = GetComponent<Collider2D>().bounds.extents;
        // Searches only layer 11 within the object's own bounds and takes the first
        // Conveyor-tagged collider that has a ConveyorBelt.
        Collider2D[] cols = Physics2D.OverlapAreaAll((Vector2)transform.position - size, (Vector2)transform.position + size, 1 << 11);
        foreach (Collider2D col in cols) {
            if (col != GetComponent<Collider2D>() && col.CompareTag("Conveyor")) {
                ConveyorBelt cv = col.GetComponent<ConveyorBelt>();
                if (cv) {
                    SetConveyorDirection(cv.GetDirection());
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clamps only along the dominant axis of direction, and the vertical range is shifted up by
    /// 0.41. With camera y 0 and extents y 4, y is held between -3.59 and 4.41.
    /// </summary>
    protected Vector2 ClampToBounds(Vector2 v2, Vector2 extents, Vector2 direction) {
        Vector3 camPos = Camera.main.transform.position;
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && Mathf.Abs(direction.x) != 0) {
            v2.x = Mathf.Clamp(v2.x, camPos.x - extents.x, camPos.x + extents.x);
        } else if (Mathf.Abs(direction.y) != 0) {
            v2.y = Mathf.Clamp(v2.y, camPos.y - extents.y + 0.41f, camPos.y + extents.y + 0.41f);
        }
        return v2;
    }
    
    protected void SetConveyorDirection(Direction dir) {
        conveyorDirection = dir;
        onConveyor = true;
    }
    public virtual bool CanMove() {
        return !movedThisFrame && movable && !GridSystem.instance.IsSwopping();
    }

    public virtual bool Push(Vector2 dir) {
        if (!CanMove()) { return false; }
        // Half a tile is taken off so the object's centre stays inside the area edge.
        Vector2 extents = (Vector2)GlobalVariables.playableArea.extents - new Vector2(0.5f, 0.5f);
        Vector2 pos = transform.position;
        Vector2 nPos = transform.position;
        nPos = ClampToBounds(nPos + dir, extents, dir);
        float dist = Vector2.Distance(nPos, pos);
        // A step clamped at the edge moves less than 0.45, often not at all, and is refused.
        if (dist > 0.45f) {
            int layers = (1 << 8) | (1 << 9) | (1 << 13);
            RaycastHit2D[] rh = Physics2D.RaycastAll(pos, nPos - pos, 1f, layers);
            // Moves only if the one-unit ray on layers 8, 9 and 13 hits nothing or hits just this
            // object.
            if (rh.Length <= 0 || (rh.Length == 1 && rh[0].transform == transform)) { 
                transform.position = nPos;
                movedThisFrame = true;
                onConveyor = false;
                return true;
            }
        }
        return false;
    }

}
