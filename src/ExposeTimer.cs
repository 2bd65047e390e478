/*
 * Enables the image and text timer seconds after Start. The call is scheduled only when both are
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExposeTimer : MonoBehaviour {
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text text;
    [SerializeField]
    private float timer = 1.4f;

    // Use this for initialization
    void Start () {
		if (text && image) {
            Invoke("ExpireTimer", timer);
        }
	}
	
    void ExpireTimer() {
        image.enabled = true;
        text.enabled = true;
    }
}
