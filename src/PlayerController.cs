/*
 * Moves the player on the shared game tick. GameUpdate reads axis input or queued directions,
 * biases it by a conveyor, snaps it to one axis and passes it to MoveCheck. MoveCheck pushes a
 * persistent object ahead or moves the player through Push, which also kills the player when it
 * overlaps a projectile or moving enemy coming straight at it. Kill hides the player and schedules
 * Respawn, which restores it at the checkpoint and respawns on-screen pushable blocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : FrameRunner
{
    public int deathCount { get; private set; }

    [SerializeField]
    private GameObject deathPrefab;

    private Vector2 startPoint;
    [SerializeField]
    private GameObject canvas;
    private SpriteRenderer sprite;

    /// <summary>
    /// Directions added by AddToMovementQueue; movementNumber indexes the next one to replay.
    /// </summary>
    private List<Vector2> movementQueue = new List<Vector2>();
    private bool disableMovement;
    private int  movementNumber = 0;

    /// <summary>
    /// Times of the two previous same-direction taps; zero until set.
    /// </summary>
    private float[] tapTimes = new float[2];
    private Vector2[] previousTapDirection = new Vector2[2];

    public static PlayerController instance;
    private bool tapWarningIssued = false;

    void Awake()
    {
        instance = this;
        // An unassigned or destroyed UnityEngine.Object converts to false, and only then is the
        // overlay found by name.
        if(canvas == false)
        {
            canvas = GameObject.Find("UIOverlay");
        }
    }
    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
        Vector3 pos = transform.localPosition;
        // The start row is forced before the checkpoint is recorded, so respawns use it too.
        pos.y = -3.59f;
        transform.localPosition = pos;
        startPoint = transform.localPosition;
        sprite = GetComponent<SpriteRenderer>();
        if (gridSystem)
        {
            gridSystem.AddToPersistentColliders(GetComponent<Collider2D>());
        }
        previousTapDirection[0] = Vector2.zero;
        previousTapDirection[1] = Vector2.zero;
    }

    void AddToMovementQueue(Vector2 dir)
    {
        movementQueue.Add(dir);
        previousTapDirection[1] = dir;
    }

    void FirstMovement()
    {
        GridSystem gridSystem = FindObjectOfType<GridSystem>();
        // BroadcastMessage calls GameUpdate on the grid system's object and all of its children.
        gridSystem.BroadcastMessage("GameUpdate", SendMessageOptions.DontRequireReceiver);
    }

    protected override void GameUpdate ()
    {
        base.GameUpdate();
        // The sprite is hidden while the player waits for Respawn, so no input is taken then.
        if (sprite.enabled && GetComponent<Collider2D>().enabled)
        {
            MovementControl();
            SearchForConveyors();
        }
    }

    protected override void LateGameUpdate()
    {
        // Conveyor carry runs here, after the regular step, and DisableMovement does not stop it.
        if (CanMove() && onConveyor)
        {
            MoveCheck(vectorDirections[(int)conveyorDirection]);
        }
        if(Application.isEditor && Application.isPlaying == false)
        {
            if(gridSystem && gridSystem.snap)
            {
                Vector2 pos = transform.position;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                transform.position = pos;
            }
        }

    }

    void MovementControl()
    {
        if (disableMovement == false)
        {
            Vector2 inputVector = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            // A queued non-zero direction replaces axis input, and after the last one the queue is
            // cleared and the index reset. With two queued rights, the first call uses index 0 and
            // the second uses index 1, then clears.
            if (movementQueue.Count > movementNumber && movementQueue[movementNumber] != Vector2.zero)
            {
                inputVector.x = movementQueue[movementNumber].x;
                inputVector.y = movementQueue[movementNumber].y;
                ++movementNumber;
                if (movementNumber >= movementQueue.Count)
                {
                    movementNumber = 0;
                    movementQueue.Clear();
                }
            }

            if (onConveyor)
            {
                // A conveyor adds one unit in its direction only when the input has no
                // perpendicular part, clamped to ±1: on a left belt, x 0.5 becomes -0.5 and x -1
                // stays -1.
                if (conveyorDirection == Direction.left && inputVector.y == 0.0f)
                {
                    inputVector.x = Mathf.Max(inputVector.x - 1.0f, -1.0f);
                }
                else if (conveyorDirection == Direction.right && inputVector.y == 0.0f)
                {
                    inputVector.x = Mathf.Min(inputVector.x + 1.0f, 1.0f);
                }
                else if (conveyorDirection == Direction.down && inputVector.x == 0.0f)
                {
                    inputVector.y = Mathf.Max(inputVector.y - 1.0f, -1.0f);
                }
                else if (conveyorDirection == Direction.up && inputVector.x == 0.0f)
                {
                    inputVector.y = Mathf.Min(inputVector.y + 1.0f, 1.0f);
                }
            }

            // The dominant axis wins and is normalised to a unit step; a tie with non-zero input
            // keeps y, so (0.7,0.7) becomes (0,1).
            if (Mathf.Abs(inputVector.x) > Mathf.Abs(inputVector.y))
            {
                inputVector.y = 0.0f;
                inputVector = inputVector.normalized;
            }
            else if(inputVector != Vector2.zero)
            {
                inputVector.x = 0.0f;
                inputVector = inputVector.normalized;
            }
            MoveCheck(inputVector);
            // Swop options are rechecked every tick, whether or not the player moved.
            gridSystem.SendMessage("CheckSwopOptions", SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool MoveCheck(Vector2 direction)
    {
        if (CanMove() == false)
        {
            return false;
        }
        if (direction != Vector2.zero)
        {
            // The playable area is shrunk by half a unit per side before ClampToBounds limits the
            // target to it.
            Vector2 extent = (Vector2)GlobalVariables.playableArea.extents - new Vector2(0.5f, 0.5f);
            Vector2 point = transform.position;
            Vector2 position = transform.position;
            position = ClampToBounds(position + direction, extent, direction);
            int persistentLayerMask = 1 << 9;
            int backgroundLayerMask = 1 << 8 | 1 << 9;
            // The first probe uses only the persistent layer bit. A FrameRunner found there is
            // asked to move, and on success the whole check runs again because the path may now be
            // clear.
            RaycastHit2D hit = Physics2D.Raycast(point, position - point, Vector2.Distance(position, point), persistentLayerMask);
            if (hit.collider != null)
            {
                FrameRunner fr = hit.transform.GetComponent<FrameRunner>();
                if (fr)
                {
                    if(fr.Push(direction))
                    {
                        return MoveCheck(direction);
                    }
                    return false;
                }
            }
            // A one-unit probe on both layers; a clear path hands the move to Push, whose result
            // is returned.
            if (!Physics2D.Raycast(point, position - point, 1.0f, backgroundLayerMask))
            {
                return Push(direction);
            }
            else
            {
                // When a wall blocks the way, the queued steps that follow in the same direction
                // are skipped so they are not replayed against the wall.
                int originalMovementNumber = movementNumber;
                for (int i = originalMovementNumber; i < movementQueue.Count; i++)
                {
                    if (movementQueue[i] == direction)
                    {
                        ++movementNumber;
                    }
                    else
                        break;
                }
                return false;
            }
        }
        return false;
    }

    private void SetCheckPoint()
    {
        startPoint = transform.localPosition;
    }

    private void Kill()
    {
        if (sprite.enabled && GetComponent<Collider2D>().enabled)
        {
            RedLightOn();
            Instantiate(deathPrefab, transform.position, Quaternion.identity);
            sprite.enabled = false;
            // Moved to the checkpoint at once; the sprite stays hidden until Respawn runs 0.75 s
            // later.
            transform.localPosition = startPoint;
            Invoke("Respawn", 0.75f);
        }
    }

    private void RedLightOn()
    {
        canvas.SendMessage("RedLightOn", SendMessageOptions.DontRequireReceiver);
    }

    private void GreenLightOn()
    {
        canvas.SendMessage("GreenLightOn", SendMessageOptions.DontRequireReceiver);
    }

    private void Respawn()
    {
        transform.localPosition = startPoint;
        sprite.enabled = true;
        movementQueue.Clear();
        movementNumber = 0;
        ++deathCount;

        GameObject[] pushables = GameObject.FindGameObjectsWithTag("PushableBlock");
        foreach (GameObject p in pushables)
        {
            SpriteRenderer pSprite = p.GetComponent<SpriteRenderer>();
            // isVisible is true when any camera renders the block, so only on-screen blocks get
            // Respawn.
            if (pSprite && pSprite.isVisible)
            {
                p.SendMessage("Respawn", SendMessageOptions.DontRequireReceiver);
            }
        }
        gridSystem.SendMessage("CheckSwopOptions", SendMessageOptions.DontRequireReceiver);
    }

    private void LightOverlayOn()
    {
        canvas.SendMessage("LightOverlay", true, SendMessageOptions.DontRequireReceiver);
    }

    private void LightOverlayOff()
    {
        canvas.SendMessage("LightOverlay", false, SendMessageOptions.DontRequireReceiver);
    }

    private void ReceiveTapInput()
    {
        // Acts only up to level 3, only while a bubble may spawn, and at most once.
        if (SpeechBubble.SpeechBubbleCanBeSpawned() == false || GlobalVariables.level > 3 || tapWarningIssued)
        {
            return;
        }
        // previousTapDirection[1] holds the latest queued direction; a change of direction is
        // recorded and the timing check is skipped.
        if(previousTapDirection[1] != previousTapDirection[0])
        {
            previousTapDirection[0] = previousTapDirection[1];
            return;
        }
        previousTapDirection[0] = previousTapDirection[1];
        float realTime = Time.unscaledTime;
        // Fires when the tap two taps back was within 1 s of now, e.g. taps at 10.0 and 10.4, then
        // 10.8: 10.8 - 10.0 = 0.8. Unscaled time ignores the time scale.
        if (tapTimes[0] != 0.0f && tapTimes[1] != 0.0f && realTime - tapTimes[0] <= 1.0f)
        {
            SpeechBubble.instance.InitiateBubble(transform, "You Can Hold It Down!", textBubbleColour, bubbleColour);
            tapWarningIssued = true;
        }
        tapTimes[0] = tapTimes[1];
        tapTimes[1] = realTime;
    }

    public override bool Push(Vector2 dir)
    {
        if(CanMove() == false)
        {
            return false;
        }
        Vector2 extent = (Vector2)GlobalVariables.playableArea.extents - new Vector2(0.5f, 0.5f);
        Vector2 point = transform.position;
        Vector2 position = transform.position;
        position = ClampToBounds(position + dir, extent, dir);
        // A clamped move of 0.45 or less means the boundary stopped it, so nothing happens.
        if(Mathf.Abs(Vector2.Distance(position, point)) > 0.45f)
        {
            bool movedSuccessfully = false;
            int frontLayermask = 1 << 8 | 1 << 9;
            RaycastHit2D[] hits = Physics2D.RaycastAll(point, position - point, 1.0f, frontLayermask);
            // Moves only when the one-unit probe hits nothing or hits just the player's own
            // collider.
            if(hits.Length <= 0 || (hits.Length == 1 && hits[0].transform == transform))
            {
                transform.position = position;
                movedThisFrame = true;
                onConveyor = false;
                movedSuccessfully = true;
            }
            // The overlap is tested at the new position, or at the old one if blocked, so a
            // head-on meeting can kill even when the move failed.
            Vector2 extents = GetComponent<Collider2D>().bounds.extents;
            Collider2D[] cols = Physics2D.OverlapAreaAll((Vector2)transform.position - extents, (Vector2)transform.position + extents);
            for (int i = 0; i < cols.Length; ++i)
            {
                if(cols[i].CompareTag("Projectile"))
                {
                    Projectile proj = cols[i].GetComponent<Projectile>();
                    // Only exactly opposite directions count, e.g. dir (1,0) against a projectile
                    // with direction (-1,0).
                    if(proj && dir == -proj.direction)
                    {
                        proj.Kill();
                        Kill();
                    }
                }
                else
                {
                    MovingEnemy mover = cols[i].GetComponent<MovingEnemy>();
                    if(mover && dir == -mover.direction)
                    {
                        Kill();
                    }
                }
            }
            if(movedSuccessfully)
            {
                return true;
            }
        }
        return false;
    }

    public void DisableMovement(bool b)
    {
        // Read only by MovementControl.
        disableMovement = b;
    }
}
