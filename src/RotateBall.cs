using UnityEngine;

public class RotateBall : MonoBehaviour {
	[SerializeField]
	private float speed;
	
	// Update is called once per frame
	void Update () {
		// The axis is the ball's position vector, and speed is in degrees per frame, not per
		// second.
		transform.Rotate(transform.position,speed);
	}
}
