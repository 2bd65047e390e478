using UnityEngine;
using UnityEngine.SceneManagement;

public class PushableBlock : FrameRunner {
	//===============================================================
	// Fields & Properties
	//===============================================================

	public Vector2 checkpoint;
	[SerializeField]
	private string[] respawnBubbleStrings;
	public static bool firstSwitch = false;
    [SerializeField] private bool respawnable = true;

    private bool alreadyCheered = false;

	private Vector2 lastPushDirection;

	private bool pushed;

	//===============================================================
	// Game Methods
	//===============================================================

	/// <summary>
	/// C# Unity Method
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// Snaps the spawn position to whole grid units before it is recorded, so the first
		// checkpoint and every later one-unit push stay on integer cells, e.g. 3.4 becomes 3 and
		// 3.6 becomes 4.
		Vector2 fixPos = transform.position;       //Clamps each of them to nearest whole number.
		fixPos.x = Mathf.Round(fixPos.x);
		fixPos.y = Mathf.Round(fixPos.y);
		transform.position = fixPos;
		SetCheckPoint();
	}

	/// <summary>
	/// Late game update: kills overlapping projectiles and clears the pushed flag.
	/// </summary>
	protected override void LateGameUpdate()
	{
		base.LateGameUpdate();
		// Runs after movement so a projectile left overlapping the block's new cell is removed in
		// the same frame.
		CheckForKill();
		// Clearing the flag here allows exactly one push per game frame; CanMove refuses a second
		// push until this runs.
		pushed = false;
	}


	/// <summary>
	/// <para> Used to determine whether or not the block can move.
	/// Overriden bool function inherited from FrameRunner.cs script</para>
	/// </summary>
	/// <returns>True or False</returns>
	public override bool CanMove() { return !movedThisFrame && this.movable && !pushed && !GridSystem.instance.IsSwopping(); }

	/// <summary>
	/// Cartesian coordinate Vector2 value of Vector2 checkpoint is returned to transform.localPosition
	///
	/// C# METHOD
	/// </summary>
	private void Respawn()
	{
	    // Only blocks on layer 9 go back to their checkpoint; Switch moves a block onto layer 8,
	    // which ends respawning for good.
	    if (gameObject.layer == 9 && respawnable)
	    {
	        // Random.Range(0, 100) gives 0..99, so "<= 32" passes 33 values out of 100, a 33%
	        // chance. An empty respawnBubbleStrings array would throw here.
	        if (!alreadyCheered && SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 32)
	        {
	            SpeechBubble.instance.InitiateBubble(this.transform,
	                respawnBubbleStrings[Random.Range(0, respawnBubbleStrings.Length)], textBubbleColour, bubbleColour);
	        }
	        transform.localPosition = checkpoint;
	    }
	}

    /// <summary>
    /// Sets Cartesian coordinates to MonoBehaviour transform
    ///
    /// C# METHOD
    /// </summary>
    void SetCheckPoint()
	{
		checkpoint = transform.localPosition;
	}



    private void FoundSwitch()
    {
        // The first switch any block finds always cheers. After that the chance is 40 in 100, and
        // only for a block that hasn't cheered yet. firstSwitch is static, so it stays true across
        // every block and every scene load.
        if (!firstSwitch || (!alreadyCheered && Random.Range(0, 100) <= 39 && SpeechBubble.SpeechBubbleCanBeSpawned()))
        {
            firstSwitch = true;
            alreadyCheered = true;
            SpeechBubble.instance.InitiateBubble(this.transform, speechBubbleText[Random.Range(0, speechBubbleText.Length)], textBubbleColour, bubbleColour);
        }
    }

    /// <summary>
    /// Tries to push the block one step in the given direction.
    ///
    /// C# METHOD
    /// </summary>
    /// <param name="dir">The direction the block is pushed in.</param>
	public override bool Push(Vector2 dir)
	{
		if (!CanMove()) { return false; }
		lastPushDirection = dir;
		// Half-extents minus half a cell gives the farthest cell centre a block can occupy, e.g.
		// extents of 5 give 4.5.
		Vector2 bounds = (Vector2)GlobalVariables.playableArea.extents - new Vector2(0.5f, 0.5f);
		Vector2 originalPos = transform.position;
		Vector2 targetPos = transform.position;
		targetPos = ClampToBounds(targetPos + dir, bounds, dir);



		// If ClampToBounds kept the block in place, the distance is 0 and the push fails. A full
		// step gives a distance of 1.
		if (Vector2.Distance(targetPos, originalPos) > 0.45f)
		{
			bool canMove = true;
			// Only layers 8, 9, 12 and 13 can stop the block. Anything on another layer is
			// ignored.
			int layer = 1 << 8 | 1 << 9 | 1 << 12 | 1 << 13;
			// The ray is exactly one unit long, so it only finds colliders in the cell the block
			// is moving into.
			RaycastHit2D[] hits = Physics2D.RaycastAll(originalPos, (targetPos - originalPos), 1, layer);
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].transform != this.transform)
				{
                    // The block passes over spikes. Projectiles in its way are destroyed rather
                    // than blocking it. A swop trigger blocks only if its own Push fails, which
                    // may move it as a side effect even when something else stops this block.
                    if (!hits[i].collider.CompareTag("Spikes")) {
                        if (hits[i].collider.CompareTag("Projectile")) {
                            hits[i].collider.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
                        } else if (hits[i].collider.CompareTag("RedBlock"))
						{
							canMove = false;
						}
						else if (hits[i].collider.CompareTag("SwopTriggers"))
						{
							MovingEnemy swopTrigger = hits[i].transform.GetComponent<MovingEnemy>();
							if (swopTrigger && !swopTrigger.Push(dir))
							{
								canMove = false;
							}
						}
                        else
                        {
                            canMove = false;
                        }
                    }
				}
			}
			if (canMove)
			{
				this.transform.position = targetPos;
				this.movedThisFrame = true;
				pushed = true;
                // A pushed block stops riding a conveyor from this point on.
                onConveyor = false;
                return true;
			}
		}
		return false;
	}

	public void CheckForKill()
	{
		Vector2 extents = GetComponent<Collider2D>().bounds.extents;
		Collider2D[] overlaps = Physics2D.OverlapAreaAll((Vector2)transform.position - extents, (Vector2)transform.position + extents);
		for (int i = 0; i < overlaps.Length; i++)
		{
			if (overlaps[i] != GetComponent<Collider2D>())
			{
				Projectile projectile = overlaps[i].GetComponent<Projectile>();
				if (projectile)
				{
					// A projectile dies under the block if it is stuck, or if it travels along the
					// block's last push axis in either direction. One crossing the block sideways
					// is left alone.
					if (!projectile.CanMove() || lastPushDirection == projectile.direction || lastPushDirection == -projectile.direction)
					{
						projectile.Kill();
					}
				}
			}
		}

	}
}
