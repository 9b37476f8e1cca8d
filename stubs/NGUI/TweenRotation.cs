// Stand-in for NGUI's TweenRotation: playing forward turns the object straight to the end rotation.
using UnityEngine;

public class TweenRotation : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>
	/// Puts the object back at the start rotation.
	/// </summary>
	public void ResetToBeginning()
	{
		transform.localRotation = Quaternion.Euler(from);
	}

	/// <summary>
	/// Plays to the end at once: the object takes the end rotation and the tween is finished.
	/// </summary>
	public void PlayForward()
	{
		transform.localRotation = Quaternion.Euler(to);
		enabled = false;
	}
}
