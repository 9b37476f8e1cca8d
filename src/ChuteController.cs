/*
 * When any collider enters this trigger, the ball plays the goal sound and vanishes for one
 * second. It then reappears at _ExitTransform, moving along that transform's forward at 10 units
 * per second.
 */
using UnityEngine;
using System.Collections;

public class ChuteController : MonoBehaviour {
	public Transform _ExitTransform;

	/// <summary>
	/// There is no check that the entering collider is the ball.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		StartCoroutine(BallInChute());
	}

	IEnumerator BallInChute() {
		BallAttachmentController.Instance.PlayGoalInHoleAudio();

		BallAttachmentController.Instance._BallTransform.gameObject.SetActive(false);
		CourseController.Instance._IdleTimer = 0f;
		yield return new WaitForSeconds(1f);
		BallAttachmentController.Instance._BallTransform.gameObject.SetActive(true);
		BallAttachmentController.Instance._BallTransform.position = _ExitTransform.position;
		BallAttachmentController.Instance._BallRigidBody.velocity = _ExitTransform.forward * 10f;
	}
}
