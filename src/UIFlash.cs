using UnityEngine;
using UnityEngine.UI;

public class UIFlash : MonoBehaviour {

    private Image image;

	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
	}
    
	// Update is called once per frame
	void Update () {
        Color c = image.color;
        // Alpha swings between 0 and 0.3 every 1.2 seconds, eased halfway each frame.
        c.a = Mathf.PingPong(Time.time * 0.5f, 0.3f);
        image.color = Color.Lerp(image.color, c, 0.5f);
    }
}
