/*
 * Keeps an arrow turned like the ball attachment rig, plus a further 90 degrees about Z, while
 * bobbing it up and down on a one-second cycle.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {

	Transform _Transform;
	Transform BallAttachmentControllerTransform;

	bool _Direction;
	float _Timer;
	
	// Use this for initialization
	void Start () {
		_Transform = transform;
		// Relies on BallAttachmentController.Instance already being set by that component's Awake.
		BallAttachmentControllerTransform = BallAttachmentController.Instance._Transform;

		_Direction = false;
		_Timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		_Transform.rotation = BallAttachmentControllerTransform.rotation;
		_Transform.Rotate(0f, 0f, 90f);

		// Direction flips each time _Timer passes one second, so the arrow moves about 5 units one
		// way in a second and then reverses.
		_Timer += Time.deltaTime;
		Vector3 position = _Transform.position;
		if(_Direction){
			position.y += Time.deltaTime * 5f;
			if(_Timer > 1f){
				_Timer = 0f;
				_Direction = !_Direction;
			}
		}else{
			position.y-= Time.deltaTime * 5f;
			if(_Timer > 1f){
				_Timer = 0f;
				_Direction = !_Direction;
			}
		}
		_Transform.position = position;
	}
}
