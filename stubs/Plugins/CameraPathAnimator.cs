// Stand-in for Camera Path's CameraPathAnimator: the fly-through is not played; stopping it is recorded.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	/// <summary>
	/// True once Stop has been called.
	/// </summary>
	public bool stopped { get; private set; }

	public void Stop()
	{
		stopped = true;
	}
}
