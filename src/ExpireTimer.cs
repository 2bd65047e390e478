/*
 * Destroys its own game object time seconds after Start.
 */
using UnityEngine;

public class ExpireTimer : MonoBehaviour {

    [SerializeField]
    private float time;
	// Use this for initialization
	void Start () {
        Invoke("Expire", time);
	}

    void Expire() {
        Destroy(gameObject);
    }
}
