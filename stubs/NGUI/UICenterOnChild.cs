// Stand-in for NGUI's UICenterOnChild: holds the child the scrolling panel is centred on.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>
	/// The child in the middle of the panel. Scrolling is not simulated: whoever moves the panel sets it.
	/// </summary>
	public GameObject centeredObject;
}
