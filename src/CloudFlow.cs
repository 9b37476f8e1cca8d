using UnityEngine;

public class CloudFlow : MonoBehaviour {
	

	public float m_SpeedU= 0.1f;
	
	// Update is called once per frame
	void Update () {
		
		// Computed from elapsed time, not accumulated, so frame rate does not change the speed.
		float newOffsetU = Time.time * m_SpeedU;
		if(renderer){
			renderer.material.mainTextureOffset = new Vector2 (newOffsetU, 0.0f);
			
		}
	}
}
