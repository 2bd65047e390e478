/*
 * Once at startup, moves this object to a fixed local height, keeping x and z.
 */
using UnityEngine;

public class CameraSnap : MonoBehaviour 
{
	void Start()
	{
		Vector3 pos = transform.localPosition;
		pos.y = 15.59f;
		// Vector3 is a struct, so the edited copy must be assigned back.
		transform.localPosition = pos;	
	}
}
