/*
 * A cannon that does its work only while no swop is running. Each game update it counts, stretches
 * a no-swop zone from itself to the first obstacle ahead, and fires along its direction once the
 * counter passes the cooldown. A shot needs the player within 8 units and exactly one collider on
 * the short ray ahead, and a static gate keeps fire sounds from stacking.
 */
using UnityEngine;

public class Canon : FrameRunner {
    [SerializeField]
    private float attackCooldown = 5f;
    [SerializeField]
    private AudioClip fireSound;
    [SerializeField]
    private GameObject projectile;
    [SerializeField]
    private Vector2 direction = new Vector2(0, 1);
    [SerializeField]
    private GameObject noSwopZone;
    /// <summary>
    /// Counts unpaused game updates since the last shot. Because attackCooldown is compared against
    /// this count, the cooldown is measured in updates.
    /// </summary>
    private int frameCounter = 0;
    /// <summary>
    /// Index 0 holds the cannon position; index 1 holds the point where the no-swop ray hit.
    /// </summary>
    private Vector2[] noSwopPosition = new Vector2[2];
    private static float lastSoundTime;
    private AudioSource AS;

    // Update is called once per frame
    protected override void GameUpdate() {
        base.GameUpdate();
        if (GridSystem.instance.IsSwopping()) { return; }
        frameCounter++;
        noSwopPosition[0] = transform.position;
        AdjustNoSwopZone();
        AS = SoundEffectAudio.audioSource;
        // With a cooldown of 5, the cannon fires on every sixth counted update, then the counter
        // restarts at zero.
        if (attackCooldown < frameCounter) {
            frameCounter = 0;
            FireProjectile();
        }
    }

    void FireProjectile() {
        int layerMask = (1 << 8) | (1 << 9);
        Vector2 pos = transform.position;
        if (Vector2.Distance(PlayerController.instance.transform.position, pos) > 8f) {
            return;
        }

        // Looks one unit ahead on layers 8 and 9. A projectile spawns only if exactly one collider
        // is found.
        RaycastHit2D[] hit = Physics2D.RaycastAll(pos, direction, 1f, layerMask);

        // The last play time is static, so all cannons share one sound gate and the clip never
        // overlaps itself; a time from a level that ran longer opens the gate.
        if (fireSound && AS && (Time.timeSinceLevelLoad - lastSoundTime >= fireSound.length || Time.timeSinceLevelLoad < lastSoundTime)) {
            lastSoundTime = Time.timeSinceLevelLoad;
            AS.PlayOneShot(fireSound);
        }

        if (projectile && hit.Length == 1) {
            GameObject go = Instantiate(projectile, pos, Quaternion.identity);
            // The shot shares the cannon's parent and ignores the cannon's collider. It then gets
            // its direction and owner by message, which it may ignore.
            go.transform.parent = transform.parent;
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), go.GetComponent<Collider2D>());
            go.SendMessage("SetDirection", direction, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("SetCanon", this, SendMessageOptions.DontRequireReceiver);
        }

    }

    void KilledPlayer() {
        // Random.Range(0, 100) gives 0 to 99, so 33 of the 100 outcomes show a bubble.
        if (SpeechBubble.SpeechBubbleCanBeSpawned() && Random.Range(0, 100) <= 32) {
            SpeechBubble.instance.InitiateBubble(transform, speechBubbleText[Random.Range(0, speechBubbleText.Length)], textBubbleColour, bubbleColour);
        }
    }

    void AdjustNoSwopZone() {
        int layerMask = (1 << 8) | (1 << 9) | (1 << 12) | (1 << 13);
        // Starts 0.9 units ahead and looks up to 9 units on layers 8, 9, 12 and 13. With no hit,
        // the zone keeps its last shape.
        RaycastHit2D hit = Physics2D.Raycast(noSwopPosition[0] + 0.9f * direction, direction, 9f, layerMask);
        if (hit.collider != null) {
            noSwopPosition[1] = hit.point;
            Vector2 newPos = (noSwopPosition[0] + noSwopPosition[1]) * 0.5f;
            Vector2 newScale = noSwopPosition[1] - noSwopPosition[0];
            newScale.x = Mathf.Abs(newScale.x);
            newScale.y = Mathf.Abs(newScale.y);
            // Spans of 1 or less become 0.8 wide, and longer spans get 0.8 added. A cannon at
            // (0,0) facing up with a hit at (0,5) gives centre (0,2.5) and scale (0.8, 5.8).
            if (newScale.x <= 1) {
                newScale.x = 0.8f;
            } else {
                newScale.x += 0.8f;
            }
            if (newScale.y <= 1) {
                newScale.y = 0.8f;
            } else {
                newScale.y += 0.8f;
            }
            noSwopZone.transform.position = newPos;
            noSwopZone.transform.localScale = new Vector3(newScale.x, newScale.y, 1);
        }
    }

    /// <summary>
    /// Returns the dominant-axis distance to the nearest pushable block that lies on the d side and
    /// within 0.8 of the cannon's line, or Infinity if none does. For d (0,1), a block offset by
    /// (0.3, 4) gives 4.
    /// </summary>
    protected float DistanceToNearestPersistent(Vector2 d) {
        Vector2 p1 = transform.localPosition;
        Collider2D[] persistents = GridSystem.instance.GetPersistentObjects();
        float shortestDist = Mathf.Infinity;
        Collider2D thisCol = GetComponent<Collider2D>();
        for (int p = 0; p < persistents.Length; p++) {
            if (persistents[p].CompareTag("PushableBlock")) {
                Vector2 p2 = persistents[p].transform.localPosition;
                Vector2 pdif = p2 - p1;
                float dist;
                if (Mathf.Abs(pdif.x) > Mathf.Abs(pdif.y)) {
                    // Mathf.Sign returns 1 for zero, so a zero component counts as positive.
                    if (Mathf.Sign(d.x) != Mathf.Sign(pdif.x)) { continue; }
                    dist = Mathf.Abs(pdif.x);
                } else {
                    if (Mathf.Sign(d.y) != Mathf.Sign(pdif.y)) { continue; }
                    dist = Mathf.Abs(pdif.y);
                }
                if (thisCol && thisCol == persistents[p]) { continue; }
                if (dist < shortestDist) {
                    if ((d.x == 0 && Mathf.Abs(pdif.x) < 0.8f) ||
                        (d.y == 0 && Mathf.Abs(pdif.y) < 0.8f)) {
                        shortestDist = dist;
                    }
                }
            }
        }
        return shortestDist;
    }

}
