using UnityEngine;

public class KunaiRotation : MonoBehaviour {

	public float xSpeed;
	public float ySpeed;
	public float zSpeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Speeds are degrees per second, scaled by deltaTime so spin is frame-rate independent.
		transform.Rotate(xSpeed*Time.deltaTime, ySpeed*Time.deltaTime, zSpeed*Time.deltaTime);
	}
}
