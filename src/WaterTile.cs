/*
 * Looks up PlanarReflection and WaterBase on the parent object, or on this object when there is no
 * parent. It then passes each render of this tile to both, with the camera doing the rendering.
 */
using UnityEngine;

// This simple script just exists to relay OnWillRenderObject calls to the water script.
[ExecuteInEditMode()] 
public class WaterTile : MonoBehaviour
{
	public PlanarReflection reflection;
	public WaterBase waterBase;

	public void Start ()
	{	
		AcquireComponents();
	}
		
	void AcquireComponents()  
	{
		// References set in the inspector are kept; only empty ones are looked up. When there is a
		// parent, only the parent is searched.
		if (!reflection)
		{
			if (transform.parent)
			{
				reflection = transform.parent.GetComponent<PlanarReflection>();		
			}
			else 
			{
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		if (!waterBase)
		{
			if (transform.parent)
			{
				waterBase = transform.parent.GetComponent<WaterBase>();		
			}
			else 
			{
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}
	
	public void OnWillRenderObject ()
	{
		// Each target is optional and a missing one is skipped, so the tile works with either one
		// alone. Camera.current is the camera rendering this object.
		if (reflection)
			reflection.WaterTileBeingRendered (transform, Camera.current);
		if (waterBase)
			waterBase.WaterTileBeingRendered (transform, Camera.current);
	}
}
