/*
 * Deactivates whichever GameObject is passed to it.
 */
using UnityEngine;

public class CloseThing : MonoBehaviour {

	public void HideGO(GameObject g)
	{
		g.SetActive (false);
	}
}
