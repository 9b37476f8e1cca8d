using UnityEngine;

public class TargetPlanet : MonoBehaviour {
	public Transform[] positions;	//Store planet places on the fly
	public int currentPos;  //Iterator
	private float i;    
	public float smooth = 1.5f;
	private float speed = 0.1f;
	bool gotTarget = true;	//Say whether we got a float target 

    private void Awake()
    {

    }
	void Update () {

        // Eases part of the way toward facing positions[currentPos] each frame; currentPos must be
        // a valid index into positions.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(positions[currentPos].position - transform.position), Time.deltaTime);

	}
}
