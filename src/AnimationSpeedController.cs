/*
 * Applies one playback speed, _AnimationSpeed, to every clip state of this object's Animation at
 * start.
 */
using UnityEngine;

public class AnimationSpeedController : MonoBehaviour {

	public float _AnimationSpeed = 1f;

	// Use this for initialization
	void Start () {
		foreach(AnimationState state in animation) {
			state.speed = _AnimationSpeed;
		}
	}
}
