// Stand-in for the Water standard asset's WaterBase: holds the water material and records the tile last rendered; nothing is drawn.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;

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
