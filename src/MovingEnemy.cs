/*
 * Moves an enemy one unit per game tick back and forth between its start point and a target point
 * given by a child transform, and sends Kill to what it overlaps. GameUpdate runs MovementControl,
 * which picks the current leg and steps along one axis. It turns around on arrival or when a
 * linecast finds a blocking collider. Both that step and LateGameUpdate call CheckForKill. Each
 * frame, Update rebuilds the no-swop zone from the two endpoints, clipped by obstacles and
 * persistent pushable blocks, and stretches a separate object over it; PersistentObject calls
 * ChangePersistence after reparenting to rebase the endpoints.
 */
using UnityEngine;

public class MovingEnemy : FrameRunner
{
    [SerializeField]
    private Transform targetTransform;
    [SerializeField]
    private GameObject noSwopZone;

    /// <summary>
    /// Target in the parent's local space: the start local position plus the marker's local offset,
    /// e.g. start (2,1) and marker (3,0) give (5,1).
    /// </summary>
    private Vector2 target;
    private Vector2 originalTarget;
    /// <summary>
    /// False while heading for target, true while heading back to startPosition; flipped on arrival
    /// and on each blocked probe.
    /// </summary>
    private bool returning;
    private Vector2 startPosition;
    private Vector2 originalStartPosition;
    /// <summary>
    /// Slots 0 and 1 hold the clipped start and end stop points, slot 2 their midpoint, where the
    /// zone is centred.
    /// </summary>
    private Vector2[] noSwopPosition = new Vector2[3];
    /// <summary>
    /// Set by ChangePersistence and subtracted from the local position in
    /// DistanceToNearestPersistent.
    /// </summary>
    private Vector2 offsetFromParent = Vector2.zero;
    /// <summary>
    /// Unit step along one axis; PlayerController compares it with its own move to detect a head-on
    /// meeting.
    /// </summary>
    public Vector2 direction { get; private set; }

    protected override void Start()
    {
        base.Start();
        startPosition = transform.localPosition;
        originalStartPosition = startPosition;
        target = new Vector2(transform.localPosition.x + targetTransform.localPosition.x,
                             transform.localPosition.y + targetTransform.localPosition.y);
        originalTarget = target;
        noSwopPosition[0] = startPosition;
        noSwopPosition[1] = target;
        ResetDirection(target);
        AdjustNoSwopZone();
    }

    protected override void Update()
    {
        base.Update();
        AdjustNoSwopZone();
    }

    protected override void GameUpdate()
    {
        base.GameUpdate();
        MovementControl();
    }

    protected override void LateGameUpdate()
    {
        base.LateGameUpdate();
        CheckForKill();
    }

    private void ResetDirection(Vector2 t)
    {
        // Compares against the world position, so t must already be in world space, as ResetTarget
        // returns it. The larger axis wins and ties go to y: (3,-1) gives (1,0) and (2,2) gives
        // (0,1). A zero vector also gives (0,1) because Mathf.Sign(0) is 1.
        Vector2 d = t - (Vector2)transform.position;
        if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
        {
            d.x = Mathf.Sign(d.x);
            d.y = 0.0f;
        }
        else
        {
            d.x = 0.0f;
            d.y = Mathf.Sign(d.y);
        }
        direction = d;
    }

    private Vector2 ResetTarget()
    {
        if (returning == false)
        {
            // Turns the stored parent-local endpoint of the current leg into world space.
            return (Vector2)transform.parent.position + target;
        }
        return (Vector2)transform.parent.position + startPosition;
    }

    private void MovementControl()
    {
        // Don't move if camera is far away to save battery and cpu
        if (CanMove() == false || Vector2.Distance(transform.position, Camera.main.transform.position) > 9.0f)
        {
            return;
        }
        bool canMoveToTarget = false;
        int targets = 0;
        Vector2 point = transform.position;
        Vector2 target = ResetTarget();
        ResetDirection(target);
        // Being within half a unit counts as arrival; the leg flips and uses up one of the two
        // attempts.
        if (Vector2.Distance(point, target) < 0.5f)
        {
            returning = !returning;
            ++targets;
            target = ResetTarget();
            ResetDirection(target);
        }
        int layerMask = 1 << 8 | 1 << 9;
        // At most two legs are tried per tick. If the way is blocked in both directions, or is
        // blocked after turning on arrival, targets reaches 2 and the enemy stays put, with
        // returning flipped back to the leg it started on.
        while (targets < 2 && !canMoveToTarget)
        {
            canMoveToTarget = true;
            // Probes exactly the one-unit step about to be taken; the enemy's own collider can
            // show up in the results and is skipped below.
            RaycastHit2D[] hits = Physics2D.LinecastAll(point, point + direction, layerMask);
            for (int i = 0; i < hits.Length; ++i)
            {
                // One blocking collider flips the leg once, however many the probe found.
                if (hits[i].collider != GetComponent<Collider2D>())
                {
                    ++targets;
                    canMoveToTarget = false;
                    returning = !returning;
                    target = ResetTarget();
                    ResetDirection(target);
                    break;
                }
            }
        }

        // When the enemy stayed still, movedThisFrame is raised just for the kill check and
        // lowered afterwards.
        bool stayedStill = true;
        if (targets < 2)
        {
            stayedStill = false;
            transform.position += new Vector3(direction.x, direction.y, 0.0f);
            movedThisFrame = true;
        }
        if (stayedStill)
        {
            movedThisFrame = true;
        }
        // Runs here as well as in LateGameUpdate, so a step onto something is resolved in the same
        // tick.
        CheckForKill();
        if (stayedStill)
        {
            movedThisFrame = false;
        }
    }

    public void CheckForKill()
    {
        if (CanMove())
        {
            return;
        }
        Vector2 extent = GetComponent<Collider2D>().bounds.extents;
        // The overlap box matches the enemy's own collider bounds at its current position, so the
        // enemy's own collider is among the results.
        Collider2D[] hits = Physics2D.OverlapAreaAll((Vector2)transform.position - extent, (Vector2)transform.position + extent);
        foreach (Collider2D col in hits)
        {
            if (col.CompareTag("Player"))
            {
                GlobalVariables.moverKills += 1;
                col.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
                // Integer Random.Range excludes 100, so 0..32 out of 0..99 is a 33% chance, and
                // only when a bubble may spawn.
                if (SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 32)
                {
                    SpeechBubble.instance.InitiateBubble(transform, speechBubbleText[Random.Range(0, speechBubbleText.Length)],
                                                         textBubbleColour, bubbleColour);
                }
            }
            else
            {
                FrameRunner fr = col.GetComponent<FrameRunner>();
                // A non-player collider gets Kill only if it has no FrameRunner or its FrameRunner
                // cannot move; the enemy's own collider is excluded.
                if (fr == null || fr.CanMove() == false)
                {
                    if (col != GetComponent<Collider2D>())
                    {
                        col.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same axis snapping as ResetDirection, but applied to any vector and returned instead of
    /// stored.
    /// </summary>
    Vector2 DirectionalizeVector(Vector2 v)
    {
        Vector2 d = v;
        if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
        {
            d.x = Mathf.Sign(d.x);
            d.y = 0.0f;
        }
        else
        {
            d.x = 0.0f;
            d.y = Mathf.Sign(d.y);
        }
        return d;
    }

    private void CheckStoppingPoint(Vector2 dir, int blockPointIndex)
    {
        // An endpoint closer than 0.8 leaves its slot unchanged, keeping the value from Start,
        // ChangePersistence or an earlier frame.
        float dist = Mathf.Sqrt(Vector2.SqrMagnitude(dir));
        if (dist <= 0.8f)
        {
            return;
        }
        dir = DirectionalizeVector(dir);
        int movingPointLayermask = 1 << 8 | 1 << 9;
        // Infinity when no persistent pushable block lies ahead, so only the raycast limits the
        // stop.
        float maxStopDistance = DistanceToNearestPersistent(dir);
        // Casts from one unit ahead for the full endpoint distance, so the enemy's own collider is
        // not hit. A hit shortens the stop to the rounded distance from the enemy to the hit
        // point, e.g. 3.2 becomes 3.
        RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.position + dir, dir, dist, movingPointLayermask);
        if (hit.collider != null)
        {
            dist = Mathf.Round(Vector2.Distance(transform.position, hit.point));
        }
        // The smaller limit wins: endpoint 4 units right, wall hit at 3 and block at 2 give a stop
        // 2 units right of the local position.
        if (dist > maxStopDistance)
        {
            noSwopPosition[blockPointIndex] =
                (Vector2)transform.localPosition + (dir * maxStopDistance);
        }
        else
        {
            noSwopPosition[blockPointIndex] =
                (Vector2)transform.localPosition + (dir * dist);
        }
        // Only y is rounded; x keeps any fraction left by the local position and the distance.
        noSwopPosition[blockPointIndex].y = Mathf.Round(noSwopPosition[blockPointIndex].y);
    }

    private void AdjustNoSwopZone()
    {
        //Start Stop Point
        CheckStoppingPoint(startPosition - (Vector2)transform.localPosition, 0);

        //End Stop Point
        CheckStoppingPoint(target - (Vector2)transform.localPosition, 1);

        //NoSwop Zone
        noSwopPosition[2] = (noSwopPosition[0] + noSwopPosition[1]) * 0.5f;
        // Per-axis span between the stop points. A span of one unit or less becomes a thin 0.3
        // strip, and a longer span gets 0.8 added: stops (0,0) and (4,0) give centre (2,0) and
        // scale (4.8, 0.3).
        Vector2 scale = noSwopPosition[1] - noSwopPosition[0];
        scale.x = Mathf.Abs(scale.x);
        scale.y = Mathf.Abs(scale.y);
        if (scale.x <= 1.0f)
        {
            scale.x = 0.3f;
        }
        else
        {
            scale.x += 0.8f;
        }
        if (scale.y <= 1.0f)
        {
            scale.y = 0.3f;
        }
        else
        {
            scale.y += 0.8f;
        }
        // The stop points are parent-local, so the parent's world position is added.
        noSwopZone.transform.position = (Vector2)transform.parent.position + noSwopPosition[2];
        noSwopZone.transform.localScale = new Vector3(scale.x, scale.y, 1.0f);
    }

    public void ChangePersistence()
    {
        // Must run after PersistentObject has changed the parent, since the endpoints are rebased
        // with the new parent's position. Under the camera, the camera and parent terms cancel and
        // the endpoints return to their originals; under the original parent they shift by the
        // camera's offset from that parent.
        Vector2 vec = (Vector2)transform.position - (Vector2)Camera.main.transform.position;
        startPosition = (Vector2)Camera.main.transform.position + originalStartPosition - (Vector2)transform.parent.position;
        target = (Vector2)Camera.main.transform.position + originalTarget - (Vector2)transform.parent.position;
        // The gap between the local position and the position relative to the camera at this
        // moment.
        offsetFromParent = (Vector2)transform.localPosition - vec;
        noSwopPosition[0] = startPosition;
        noSwopPosition[1] = target;
    }

    protected float DistanceToNearestPersistent(Vector2 d)
    {
        Vector2 pos = (Vector2)transform.localPosition - offsetFromParent;
        Collider2D[] cols = GridSystem.instance.GetPersistentObjects();
        float dist = Mathf.Infinity;
        Collider2D collider = GetComponent<Collider2D>();
        for (int i = 0; i < cols.Length; ++i)
        {
            // Only pushable blocks among the grid's persistent colliders limit a stop point.
            if (cols[i].CompareTag("PushableBlock"))
            {
                Vector2 posDif = (Vector2)cols[i].transform.localPosition - pos;
                float dif;
                // The block's dominant-axis offset must point the same way as d; a zero component
                // on d counts as positive because Mathf.Sign(0) is 1.
                if (Mathf.Abs(posDif.x) > Mathf.Abs(posDif.y))
                {
                    if (Mathf.Sign(d.x) != Mathf.Sign(posDif.x))
                        continue;
                    dif = Mathf.Abs(posDif.x);
                }
                else
                {
                    if (Mathf.Sign(d.y) != Mathf.Sign(posDif.y))
                        continue;
                    dif = Mathf.Abs(posDif.y);
                }

                if (collider && collider == cols[i])
                    continue;
                if (dif < dist)
                {
                    // Keeps only blocks within 0.8 of the line of travel. With d (1,0), offset (3,
                    // 0.2) gives 3, while offset (0.5, 2) is rejected because it lies 2 units off
                    // the line.
                    if ((d.x == 0.0f && Mathf.Abs(posDif.x) < 0.8f) || (d.y == 0.0f && Mathf.Abs(posDif.y) < 0.8f))
                        dist = dif;
                }
            }
        }
        return dist;
    }
}
