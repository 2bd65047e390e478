using UnityEngine;

public class LineDistortion : MonoBehaviour {

	RectTransform rT;
	[SerializeField]
	float ySpeed = 0.25f; //Edit this to change the speed of the line movement

	// Use this for initialization
	void Start () {
		rT = GetComponent<RectTransform> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (rT) {
			Vector2 pos = rT.anchoredPosition;
			// Moves up ySpeed units per second.
			pos.y += ySpeed * Time.deltaTime;

			// Wraps back below the screen once it is 1000 units past the screen height.
			if (pos.y > Screen.height + 1000) {
				pos.y = -800;
			}

			rT.anchoredPosition = pos;
		} else {
			GameObject.Destroy (this.gameObject);
		}
	}
}
