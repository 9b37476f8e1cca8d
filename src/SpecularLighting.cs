/*
 * Copies the forward direction of the assigned light into the _WorldLightDir vector of the sibling
 * WaterBase's shared material each frame, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent(typeof(WaterBase))]
public class SpecularLighting : MonoBehaviour
{
	public Transform specularLight;
	private WaterBase waterBase;
	
	public void  Start (){
		waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));	
	}
	
	public void  Update (){
		// Fetched again when missing, so Update works even when Start has not set the field.
		if (!waterBase)
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
		
		if (specularLight && waterBase.sharedMaterial )
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
	}
}
