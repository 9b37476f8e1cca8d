/*
 * Each frame snaps to the target's position, with its y multiplied by height.
 */
using UnityEngine;

public class SmoothFollowTarget : MonoBehaviour {
	
	public Transform target;
	public float height = 1f;
	void Update ()
	{
		Vector3 temp = new Vector3(target.position.x,target.position.y * height,target.position.z);
		transform.position = temp;		
	}
}
