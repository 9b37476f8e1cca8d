/*
 * Scrolls the main texture as game time passes. By default U increases and V decreases by 0.1 per
 * second.
 */
using UnityEngine;

public class WaterFlow : MonoBehaviour {

	
	public float m_SpeedU= 0.1f;
	public float m_SpeedV= -0.1f;
	
	
	
	// Update is called once per frame
	void Update () {
		
		float newOffsetU = Time.time * m_SpeedU;
		float newOffsetV = Time.time * m_SpeedV;
		if(renderer){
			renderer.material.mainTextureOffset = new Vector2 (newOffsetU, newOffsetV);
			
		}
	}
}
