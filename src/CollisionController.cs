/*
 * Forwards every collision on this object to BallAttachmentController.HitWall, which plays the hit
 * sound.
 */
using UnityEngine;

public class CollisionController : MonoBehaviour {

	void OnCollisionEnter(Collision collision){
		BallAttachmentController.Instance.HitWall();
	}
}
