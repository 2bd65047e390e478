/*
 * A projectile that moves one direction step per game tick and dies on impact. Update destroys it
 * whenever the grid system reports a swop. After each step CheckForKill examines overlapping
 * colliders. Hitting the player sends Kill to the player and notifies the cannon that fired it.
 * Hitting a non-moving object other than spikes sends Kill to that object, and pushable blocks
 * always stop the projectile.
 */
using UnityEngine;

public class Projectile : FrameRunner
{
    private Canon canon;
    public Vector2 direction { get; private set; }

    protected override void Start()
    {
        base.Start();
        // Assigned after base.Start, so any value the base sets there is replaced.
        ignorePause = true;
    }

    protected override void Update()
    {
        base.Update();
        if (GridSystem.instance.IsSwopping())
        {
            Kill();
        }
    }

    protected override void GameUpdate()
    {
        base.GameUpdate();
        MovementUpdate();
    }

    /// <summary>
    /// Overridden as empty without calling the base, so the inherited late step does not run for
    /// projectiles.
    /// </summary>
    protected override void LateGameUpdate()
    {
        
    }

    void MovementUpdate()
    {
        Vector2 point = transform.position;
        transform.position = point + direction;
        movedThisFrame = true;
        CheckForKill();
    }

    public void CheckForKill()
    {
        if (CanMove())
        {
            return;
        }
        Vector2 extent = GetComponent<Collider2D>().bounds.extents;
        Collider2D[] hits = Physics2D.OverlapAreaAll((Vector2)transform.position - extent, (Vector2)transform.position + extent);
        bool projDied = false;
        foreach (Collider2D col in hits)
        {
            // The projectile's own collider and objects on layers 11 and 14 are ignored.
            if (col != GetComponent<Collider2D>() && col.gameObject.layer != 11 && col.gameObject.layer != 14)
            {
                if (col.CompareTag("Player"))
                {
                    GlobalVariables.cannonKills += 1;
                    projDied = true;
                    col.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
                    if (canon)
                    {
                        canon.SendMessage("KilledPlayer", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    FrameRunner fr = col.GetComponent<FrameRunner>();
                    if (fr == null || fr.CanMove() == false)
                    {
                        if (col.CompareTag("Spikes") == false)
                        {
                            projDied = true;
                            col.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    // A pushable block stops the projectile even when the block can move, in which
                    // case the block gets no Kill.
                    if (col.CompareTag("PushableBlock"))
                    {
                        projDied = true;
                    }
                }
            }
        }
        // The projectile is destroyed only after the loop, so every overlap is handled first.
        if (projDied)
        {
            Kill();
        }
    }

    void SetDirection(Vector2 dir)
    {
        direction = new Vector2(dir.x, dir.y);
    }

    void SetCanon(Canon c)
    {
        canon = c;
    }

    public void Kill()
    {
        Destroy(gameObject);
    }
}
