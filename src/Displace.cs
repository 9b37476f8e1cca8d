/*
 * While enabled, switches water vertex displacement on for all shaders by swapping the paired
 * global ON and OFF keywords, and switches it off again when disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(WaterBase))]
public class Displace : MonoBehaviour
{
	private WaterBase waterBase;
	
	public void Start()
	{
		if (!waterBase)
			waterBase = (WaterBase)gameObject.GetComponent (typeof(WaterBase));	
	}
	
	public void OnEnable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
	}
	
	public void OnDisable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
	}
}
