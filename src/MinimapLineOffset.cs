using UnityEngine;

public class MinimapLineOffset : MonoBehaviour {

	float rotate;
	[SerializeField]
	float scrollSpeed = 0.25f;

	// Update is called once per frame
	void Update () {
		//EPIC SHIFTING MECHANIC
		Rect r = GetComponent<UnityEngine.UI.RawImage> ().uvRect;
		// Scrolls the texture by scrollSpeed/10 UV units per second. At 0.25 that is 0.025, one
		// full texture height every 40 seconds.
		r.y += Time.deltaTime * scrollSpeed/10f;
		GetComponent<UnityEngine.UI.RawImage> ().uvRect = r;
	}
}
