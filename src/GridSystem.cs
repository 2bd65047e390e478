/*
 * Shifts the board by whole 15-unit sections, by dragging (ShiftGrid while held, StopShift on
 * release) or by buttons (ShiftHorizontal and ShiftVertical through ContinueManualShift). Each
 * shift sets targetPosition and flags; Update lerps toward it and, once close, reverses a failed
 * button shift or settles, re-enabling persistent colliders, lighting the minimap box nearest the
 * camera and telling the player to set a checkpoint. CheckPersistents decides success by probing
 * beside each registered collider, and the player gets a green or red light. GlobalVariables reads
 * snap and moving through IsSwopping to hold its tick.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GridSystem : MonoBehaviour 
{
	[SerializeField]
	private GameObject upArrow;
	[SerializeField]
	private GameObject downArrow;
	[SerializeField]
	private GameObject leftArrow;
	[SerializeField]
	private GameObject rightArrow;

    int maxWidth;
    int maxHeight;

    Vector2 targetPosition;
    Vector2 direction;

    GameObject player;
    Vector2 shiftDirection;
    Vector2 absoluteShiftDirection;

    /// <summary>
    /// Set by button shifts; ShiftGrid and StopShift ignore input while it is set.
    /// </summary>
    bool manualShift;
    bool successfulShift;

    [SerializeField]
    bool updateArrows;

    /// <summary>
    /// Once within this distance of the target, Update places the board exactly on it.
    /// </summary>
    [SerializeField]
    private float snapDistance = 0.3f;

    List<SpriteRenderer> minimapSprites = new List<SpriteRenderer>();
    /// <summary>
    /// Colliders registered from outside; all are disabled during a shift, checked by
    /// CheckPersistents and re-enabled when the board settles.
    /// </summary>
    List<Collider2D> persistentObjects = new List<Collider2D>();

    GameObject[] spikeArray;

    [SerializeField]
    Color inactiveGridColour = Color.white;

    public bool moving { get; private set; }
    /// <summary>
    /// True only while the board rests on a section; every kind of shift starts only from this
    /// state.
    /// </summary>
    public bool snap { get; private set; }

    public static GridSystem instance { get; private set; }

    void Awake()
    {
        // Set in Awake so other scripts can reach the grid from their Start.
        instance = this;
    }

	void Start () 
    {
        snap = true;
        player = GameObject.FindGameObjectWithTag("Player");
        spikeArray = GameObject.FindGameObjectsWithTag("Spikes");

        GameObject[] minimapBoxes = GameObject.FindGameObjectsWithTag("Minimap");

        foreach (GameObject curBox in minimapBoxes)
        {
            SpriteRenderer curSprite = curBox.GetComponent<SpriteRenderer>();

            if (curSprite)
            {
                minimapSprites.Add(curSprite);
            }
        }

        targetPosition = transform.position;
        ResetShiftArrows ();

    }

	void Update () 
    {
        Vector2 position = transform.position;

        if (moving)
        {
            // Covers 15% of the remaining gap each frame: a 15-unit gap falls to 12.75, then
            // 10.84, and gets within 0.3 after about 25 frames.
            transform.position = Vector2.Lerp (position, targetPosition, 0.15f);
        }

        //While manually shifting, we regularly check for distance and try to slide our grid.
        if (!snap && Vector2.Distance(position, targetPosition) <= snapDistance)
        {
            transform.position = targetPosition;

            //This is used to reset a failed shift
            if (manualShift && !successfulShift)
            {
                //We undo the attempt at a shift
                targetPosition -= absoluteShiftDirection;
            }

            //else, when we snap to a place
            else
            {
                Vector2 cameraPos = Camera.main.transform.position;

                ResetShiftArrows ();

                for (int i = 0; i < persistentObjects.Count; i++)
                {
                    // Plain colliders and closed doors come back on; colliders of open doors stay
                    // off.
                    Door tempDoor = persistentObjects[i].GetComponent<Door>();
                    if (!tempDoor || tempDoor.isClosed())
                        persistentObjects[i].enabled = true;
                }

                // Only the box nearest the camera turns white; the rest keep inactiveGridColour
                // from the start of the shift.
                float minDist = Mathf.Infinity;
                int minBoxIndex = 0;

                for (int i = 0; i < minimapSprites.Count; i++)
                {
                    if (minimapSprites != null)
                    {
                        float dist = Vector2.Distance(minimapSprites[i].transform.position, cameraPos);
                        if (dist < minDist)
                        {
                            minDist = dist;
                            minBoxIndex = i;
                        }
                    }
                }

                minimapSprites[minBoxIndex].color = Color.white;
                player.SendMessage ("SetCheckPoint", SendMessageOptions.DontRequireReceiver);
                player.SendMessage ("LightOverlayOn", SendMessageOptions.DontRequireReceiver);
                snap = true;
                moving = false;
            }

            manualShift = false;
        }
	}

    /// <summary>
    /// Hides all four arrows, then, when updateArrows is on, shows one for each side with a minimap
    /// box in line (within 1 unit across) and 1 to 20 units away. A box 15 above the camera gives
    /// cameraPos.y - otherPos.y = -15, which shows upArrow.
    /// </summary>
    void ResetShiftArrows ()
    {
        upArrow.SetActive (false);
        downArrow.SetActive (false);
        leftArrow.SetActive (false);
        rightArrow.SetActive (false);
        if (!updateArrows)
            return;
        Vector2 cameraPos = Camera.main.transform.position;

        for (int i = 0; i < minimapSprites.Count; i++)
        {
            if (minimapSprites != null)
            {
                Vector2 otherPos = minimapSprites[i].transform.position;

                // Between the top and bottom
                if (Mathf.Abs(cameraPos.x - otherPos.x) <= 1.0f)
                {
                    if (cameraPos.y - otherPos.y < -1.0f &&cameraPos.y - otherPos.y > -20.0f)
                    {
                        upArrow.SetActive (true);

                    }
                    if (cameraPos.y - otherPos.y > 1.0f &&cameraPos.y - otherPos.y < 20.0f)
                    {
                        downArrow.SetActive (true);
                    }
                }
                // Between the left and right
                if (Mathf.Abs(cameraPos.y - otherPos.y) <= 1.0f)
                {
                    // Left and right
                    if (cameraPos.x - otherPos.x < -1.0f && cameraPos.x - otherPos.x > -20.0f)
                    {
                        rightArrow.SetActive (true);
                    }
                    if (cameraPos.x - otherPos.x > 1.0f && cameraPos.x - otherPos.x < 20.0f)
                    {
                        leftArrow.SetActive (true);
                    }
                }
            }
        }
    }

    public void AddToPersistentColliders(Collider2D coll)
    {
        persistentObjects.Add(coll);
    }


    public void RemoveFromPersistentColliders(Collider2D coll)
    {
        persistentObjects.Remove(coll);
    }

    /// <summary>
    /// num is taken as units, so 1 moves the board one unit; only accepted while snapped.
    /// </summary>
    public void ShiftHorizontal (int num)
    {
        if (snap)
        {
            ContinueManualShift (new Vector2 (num, 0));
        }
    }

    public void ShiftVertical (int num)
    {
        if (snap)
        {
            ContinueManualShift (new Vector2 (0, num));
        }
    }

    void ContinueManualShift (Vector2 dir)
    {
        snap = false;
        manualShift = true;
        //Light Overlay off
        player.SendMessage ("LightOverlayOff", SendMessageOptions.DontRequireReceiver);
        absoluteShiftDirection = dir;
        successfulShift = true;

        // The board moves by dir while persistent objects stay put, so the check below probes from
        // each of them along -dir.
        targetPosition += dir;
        moving = true;

        successfulShift = CheckPersistents (-dir);

        // Stay off for the whole move; Update turns them back on when the board settles.
        for (int i = 0; i < persistentObjects.Count; i++)
        {
            persistentObjects[i].enabled = false;
        }

        for (int i = 0; i < minimapSprites.Count; i++)
        {
            minimapSprites[i].color = inactiveGridColour;
        }

        if (successfulShift)
            player.SendMessage("GreenLightOn", SendMessageOptions.DontRequireReceiver);
        else
            player.SendMessage("RedLightOn", SendMessageOptions.DontRequireReceiver);
    }

    public void ShiftGrid (Vector2 v2)
    {
        // At rest, drags shorter than 0.25 are ignored; once a drag has begun, any length is
        // followed.
        if (!snap || v2.magnitude >= 0.25f) 
        {

            if (!moving && !manualShift)
            {
                if (snap)
                {
                    snap = false;

                    //Light Overlay off
                    player.SendMessage ("LightOverlayOff", SendMessageOptions.DontRequireReceiver);
                    successfulShift = true;

                    // Rounds to the nearest multiple of 15: x = 14.2 gives Round(0.947) × 15 = 15,
                    // so the drag starts from the section the board is closest to.
                    targetPosition.x = Mathf.Round (transform.position.x / 15) * 15;
                    targetPosition.y = Mathf.Round (transform.position.y / 15) * 15;

                    // The larger component fixes the axis for the whole drag: (6, -2) locks to
                    // Vector2.right and becomes (6, 0) after clamping.
                    if (Mathf.Abs (v2.x) > Mathf.Abs (v2.y))
                    {
                        shiftDirection = Vector2.right;
                    }
                    else
                    {
                        shiftDirection = Vector2.up;
                    }

                    v2.x = Mathf.Clamp (v2.x, -15, 15) * shiftDirection.x;
                    v2.y = Mathf.Clamp (v2.y, -15, 15) * shiftDirection.y;

                    successfulShift = CheckPersistents (-v2);

                    for (int i = 0; i < persistentObjects.Count; i++)
                    {
                        persistentObjects[i].enabled = false;
                    }

                    if (successfulShift)
                        player.SendMessage("GreenLightOn", SendMessageOptions.DontRequireReceiver);
                    else
                        player.SendMessage("RedLightOn", SendMessageOptions.DontRequireReceiver);
                }

                else
                {
                    v2.x = Mathf.Clamp (v2.x, -15, 15) * shiftDirection.x;
                    v2.y = Mathf.Clamp (v2.y, -15, 15) * shiftDirection.y;

                    // A drag that turns back the other way is checked again for that way, with the
                    // board back on its section as for the first check.
                    if (Vector2.Dot (v2, (Vector2)transform.position - targetPosition) < 0)
                    {
                        transform.position = targetPosition;
                        successfulShift = CheckPersistents (-v2);
                    }
                }

                // Check if target is a valid direction
                if ((leftArrow.activeInHierarchy && v2.x > 0) || 
                    (rightArrow.activeInHierarchy && v2.x < 0) ||
                    (downArrow.activeInHierarchy && v2.y > 0) ||
                    (upArrow.activeInHierarchy && v2.y < 0))
                    transform.position = targetPosition + v2;
                else
                    successfulShift = false;
            }
        }
    }

    /// <summary>
    /// Ignored during button shifts and at rest. An unsuccessful drag keeps the start position
    /// taken in ShiftGrid, so the board lerps back there.
    /// </summary>
    public void StopShift()
    {
        if (!manualShift && !snap)
        {
            moving = true;

            if (successfulShift)
            {
                // Rounding commits the drag only past half a section: from 0, a release at x = 8
                // gives Round(0.533) × 15 = 15, while 7 gives 0 and the board settles back.
                targetPosition.x = Mathf.Round (transform.position.x / 15) * 15;
                targetPosition.y = Mathf.Round (transform.position.y / 15) * 15;

                for (int i = 0; i < minimapSprites.Count; i++)
                {
                    minimapSprites[i].color = inactiveGridColour;
                }
            }
        }
    }

    /// <summary>
    /// Returns false when any registered collider not on layer 11 has something from the mask
    /// inside a 1 × 1 square centred 15 units along dir from it; only dir's direction matters,
    /// since it is normalised. Colliders on layer 12 also test layer 14.
    /// </summary>
    bool CheckPersistents(Vector2 dir)
    {
        Vector2 cameraPos = Camera.main.transform.position;

        // Distant spikes get collision on so the overlap tests below can see them; ResetCollision
        // undoes it afterwards.
        for (int i = 0; i < spikeArray.Length; i++)
        {
            if (Vector2.Distance(cameraPos, spikeArray[i].transform.position) > 8.0f)
            {
                Spikes tempSpikes = spikeArray[i].GetComponent<Spikes>();
                if (tempSpikes)
                {
                    tempSpikes.EnableCollision();
                }
            }
        }

        //Cannon and mover mask
        int cannonMask = 1 << 8 | 1 << 9 | 1 << 12 | 1 << 13;
        int moverMask = 1 << 8 | 1 << 9 | 1 << 12 | 1 << 13 | 1 << 14;
        bool clear = true;

        for (int i = 0; i < persistentObjects.Count; i++)
        {
            if (persistentObjects[i].gameObject.layer != 11)
            {
                Vector2 colliderPos = (Vector2)persistentObjects[i].transform.position + dir.normalized * 15;
                Vector2 boxDims = new Vector2(0.5f, 0.5f);
                Vector2 bottomLeft = colliderPos - boxDims;
                Vector2 topRight = colliderPos + boxDims;
                Collider2D c2d;

				//Check cannonballs
				if (persistentObjects [i].gameObject.layer != 12)
				{
					c2d = Physics2D.OverlapArea (bottomLeft, topRight, cannonMask);
				}
					
				//Or movers
				else
				{
					c2d = Physics2D.OverlapArea (bottomLeft, topRight, moverMask);
				}
					
				if (c2d != null)
				{
					// Stops at the first hit; the spikes are still reset below.
					clear = false;
					break;
				}
            }
        }

        for (int i = 0; i < spikeArray.Length; i++)
        {
            Spikes tempSpike = spikeArray[i].GetComponent<Spikes>();
            if (tempSpike)
            {
                tempSpike.ResetCollision();
            }
        }

        return clear;
    }

    /// <summary>
    /// Flashes each visible arrow with the CheckPersistents result for that arrow's own direction.
    /// </summary>
    void CheckSwopOptions()
    {
        Vector2 dir = new Vector2(0,1);

        if (upArrow.activeInHierarchy)
        {
            upArrow.SendMessage("Flash", CheckPersistents(dir), SendMessageOptions.DontRequireReceiver);
        }

        if (downArrow.activeInHierarchy)
        {
            dir = new Vector2(0, -1);

            downArrow.SendMessage("Flash", CheckPersistents(dir), SendMessageOptions.DontRequireReceiver);
        }

        if (rightArrow.activeInHierarchy)
        {
            dir = new Vector2(1, 0);

            rightArrow.SendMessage("Flash", CheckPersistents(dir), SendMessageOptions.DontRequireReceiver);
        }

        if (leftArrow.activeInHierarchy)
        {
            dir = new Vector2(-1, 0);

            leftArrow.SendMessage("Flash", CheckPersistents(dir), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// True from the start of any shift until Update has settled the board.
    /// </summary>
    public bool IsSwopping()
    {
        return moving || !snap;
    }

    /// <summary>
    /// With updateArrows off, ResetShiftArrows hides every arrow and shows none.
    /// </summary>
    public void HideArrows()
    {
        updateArrows = false;
        ResetShiftArrows ();
    }

    public void ShowArrows()
    {
        StartCoroutine ("WaitToShowArrows");
    }

    /// <summary>
    /// Polls every frame until the GearButton menu is closed before showing the arrows again.
    /// </summary>
    IEnumerator WaitToShowArrows ()
    {
        GearButton gB = FindObjectOfType<GearButton> ();
        while (gB.MenuOpen())
        {
            yield return new WaitForEndOfFrame ();
        }
        updateArrows = true;
        ResetShiftArrows ();
    }

    /// <summary>
    /// Returns a copy, so changing the array leaves the registered list as it is.
    /// </summary>
    public Collider2D[] GetPersistentObjects()
    {
        return persistentObjects.ToArray();
    }
}
