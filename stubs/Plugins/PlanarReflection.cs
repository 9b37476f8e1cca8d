// Stand-in for the Water standard asset's PlanarReflection: records the tile last rendered; no reflection is drawn.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
	/// <summary>
	/// The tile and camera of the last WaterTileBeingRendered call.
	/// </summary>
	public Transform lastTile { get; private set; }
	public Camera lastCamera { get; private set; }

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}
