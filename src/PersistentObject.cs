/*
 * Switches whether an object follows the camera. When persistent, it is reparented under the main
 * camera, registered with the grid system and given a pulsing highlight. Otherwise it returns to
 * its original parent and is unregistered. Pushable blocks have their checkpoint converted between
 * the two parents' spaces, and moving enemies rebase their endpoints.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour
{
    [SerializeField]
    private bool persistent = false;

    public GameObject persistentHighlightPrefab;
    private GameObject persistentHighlight;

    private Transform originalParent;

    private GridSystem gridSystem;

    /// <summary>
    /// Compared with PowerSwitch.persistentIndex to decide which switch toggles this object.
    /// </summary>
    public int persistentIndex = 0;
    private Animator animator;
    private float animationLoopTime = 1.5f;
	// Use this for initialization
	void Start ()
    {
        gridSystem = GameObject.Find("GridSystem").GetComponent<GridSystem>();
        // Recorded before ChangePersistence can reparent the object, so turning persistence off
        // restores the scene parent.
        originalParent = transform.parent;
        // The highlight must exist before the next line reads its Animator.
        SpawnHighlight();
        animator = persistentHighlight.GetComponent<Animator>();
        ChangePersistence(persistent);
	}
	
	public bool GetPersistence()
    {
        return persistent;
    }

    public void ChangePersistence(bool b)
    {
        if(b == true)
        {
            EnableHighlight();
            animator.SetInteger("Persistent", 0);
            // Pulses every 1.5 s: each EnableHighlight shows the highlight and hides it 0.333 s
            // later.
            InvokeRepeating("EnableHighlight", animationLoopTime, animationLoopTime);
            // Reparenting comes first because the checkpoint conversion and
            // MovingEnemy.ChangePersistence both read the new parent.
            transform.parent = Camera.main.transform;
            if(gridSystem)
            {
                gridSystem.AddToPersistentColliders(GetComponent<Collider2D>());
            }
            if(tag == "PushableBlock")
            {
                PushableBlock p_block = GetComponent<PushableBlock>();
                if(p_block)
                {
                    // The checkpoint is taken as relative to the original parent's position,
                    // turned into world space, then into the camera's local space.
                    p_block.checkpoint = transform.parent.InverseTransformPoint(p_block.checkpoint + (Vector2)originalParent.position);
                }
            }
            else
            {
                MovingEnemy m_enemy = GetComponent<MovingEnemy>();
                if(m_enemy)
                {
                    m_enemy.ChangePersistence();
                }
            }
        }
        else
        {
            // Both pending invokes are cancelled so no later pulse shows the highlight again.
            CancelInvoke("EnableHighlight");
            CancelInvoke("DisableHighlight");
            DisableHighlight();
            transform.parent = originalParent;
            if (gridSystem)
            {
                gridSystem.RemoveFromPersistentColliders(GetComponent<Collider2D>());
            }
            if (tag == "PushableBlock")
            {
                PushableBlock p_block = GetComponent<PushableBlock>();
                if (p_block)
                {
                    // Reverse conversion: relative to the camera position, back into world space,
                    // then into the original parent's space.
                    p_block.checkpoint = transform.parent.InverseTransformPoint(p_block.checkpoint + (Vector2)Camera.main.transform.position);
                }
            }
            else
            {
                MovingEnemy m_enemy = GetComponent<MovingEnemy>();
                if (m_enemy)
                {
                    m_enemy.ChangePersistence();
                }
            }
        }
        // Stored last, so GetPersistence still reports the old state during the calls above.
        persistent = b;
    }

    public Transform GetOriginalParent()
    {
        return originalParent;
    }

    void SpawnHighlight()
    {
        persistentHighlight = Instantiate(persistentHighlightPrefab, transform.position, transform.rotation);
        persistentHighlight.transform.parent = transform;
    }

    void EnableHighlight()
    {
        persistentHighlight.SetActive(true);
        animator.SetInteger("Persistent", 1);
        Invoke("DisableHighlight", 0.333f);
    }

    void DisableHighlight()
    {
        persistentHighlight.SetActive(false);
    }
}
