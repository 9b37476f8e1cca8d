/*
 * Drives the ball rig. Each LateUpdate moves this rig, with its child camera, onto the ball unless
 * _IsOverView is set. SetBall places the starting balls at the hole start and decides by Photon
 * ownership whether this client simulates the ball. HitBall sends an RPC and runs HitBallCore,
 * which plays the putting animation, waits, zooms the camera and then applies an impulse along the
 * rig's heading. InitBall, SetBall and ResetBall each act only while the rig sits exactly at the
 * origin.
 */
using UnityEngine;
using System.Collections;

public class BallAttachmentController : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so if several instances exist, the last one to wake is the one the other
	/// components reach.
	/// </summary>
	public static BallAttachmentController Instance;

	public Transform _Transform;
	public Transform _BallTransform;
	public Rigidbody _BallRigidBody;
	private Transform[] startingBalls;
	public AudioSource _BallAudioSource;
	public AudioSource _BallAttachmentAudioSource;
	public AudioClip _ballHit;
	public AudioClip _BallInGoal;
	public AudioClip _Ah;
	public AudioClip _Applause;
	public AudioClip _Shots;
	public AudioClip _ballGoal;
	public GameObject oobEffect;
	/// <summary>
	/// While true, LateUpdate stops moving the rig onto the ball.
	/// </summary>
	public bool _IsOverView;
	public Camera _Camera;
	/// <summary>
	/// Set true in HitBallCore just before the impulse; no method in this class sets it back to
	/// false.
	/// </summary>
	public bool ballHit;
	public GameObject Golfer;
	public GameObject PowerGolfer;
	
	public Quaternion original;
	public Quaternion holePos;

	/// <summary>
	/// Power saved by HitBall or HitTehBall for the coroutine; the thresholds 30 and 75 pick the
	/// swing, and HitBallCore also uses it as the impulse size.
	/// </summary>
	private float _power;
	/// <summary>
	/// Cleared when a hit starts and set true by HitBallCore once the force has been applied.
	/// </summary>
	public bool animationHitBall;

	public void HideGolfer()
	{
		Golfer.SetActive (false);
	}

	void Awake() {
		_IsOverView = false;
		_Transform = transform;
		Instance = this;

		// Needs _BallTransform assigned beforehand; the ball's AudioSource plays hit and goal
		// sounds, and this object's plays the applause.
		_BallAudioSource = _BallTransform.GetComponent<AudioSource>();
		_BallAttachmentAudioSource = GetComponent<AudioSource>();
		_Camera = GetComponentInChildren<Camera>();
	}

	/// <summary>
	/// Runs after every Update call, so the rig takes the ball's position for the current frame.
	/// </summary>
	void LateUpdate() {
		if(_BallTransform == null) {
			return;
		}

		if(!_IsOverView){
			_Transform.position = _BallTransform.position;
		}
	}

	void Update() {
	}


	public void InitBall(){
		// Any position other than exactly Vector3.zero makes the call a no-op.
		if (_Transform.position !=Vector3.zero) {
			return;
		}
		ResetBall();
		// With no AI in the game, the ball stays frozen until SetBall decides ownership.
		if(!MultiplayerManager.instance.aiInGame){
			_BallRigidBody.isKinematic = true;
		}
	}

	public void SetBall(HoleController holeController, GameObject[] startingBalls) {
		if (_Transform.position !=Vector3.zero) {
			return;
		}
		// Muted while the ball is placed; hitting the ball, a wall, the goal or going out of
		// bounds sets the volume back to 1.
		_BallAudioSource.volume = 0;
		_BallTransform.gameObject.active = true;
		_Transform.position = _BallTransform.position;
		
		if(!MultiplayerManager.instance.aiInGame){
			// Only the Photon owner of the ball simulates it; on every other client the ball stays
			// kinematic.
			if (_BallTransform.gameObject.GetPhotonView().owner.ID == PhotonNetwork.player.ID){
				_BallRigidBody.isKinematic = false;		
			}else{
				_BallRigidBody.isKinematic = true;			
			}
		}else{
			_BallRigidBody.isKinematic = false;
		}

		// Every ball passed in is moved to the pose of the hole's _Start.
		foreach (GameObject start in startingBalls)
		{
			start.transform.position = holeController._Start.position;
			start.transform.rotation = holeController._Start.rotation;
		}

		// Builds a level heading from only the y and w parts of the ball's rotation, dropping its
		// pitch and roll.
		_Transform.rotation = new Quaternion(0f, _BallTransform.rotation.y, 0f, _BallTransform.rotation.w);
	}
	
	public Quaternion StoreOriginalPos()
	{
		original = _Transform.rotation;
		return original;
	}

	/// <summary>
	/// Applies an explicit rotation, keeps it in holePos and shows the golfer again.
	/// </summary>
	public void AlignToHole(Quaternion holePosition)
	{
		holePos = holePosition;
		_Transform.rotation = holePosition;
		Golfer.SetActive (true);
	}

	/// <summary>
	/// Looks at the target and then flattens the result to a heading, in the same way as SetBall.
	/// </summary>
	public void AlignToHole(Transform holePosition) {
		if(_Transform) {
			//make the pointer look at the hole
			_Transform.LookAt(holePosition);

			// remove rotations on x axis so the thing will stay level
			_Transform.rotation = new Quaternion(0f, _Transform.rotation.y, 0f, _Transform.rotation.w);
			Golfer.SetActive (true);
		}
	}

	public void ResetCamera() {
		// Restores the wide aiming view; HitBallCore narrows it to 20.1 and moves the camera
		// lower.
		_Camera.fieldOfView = 60.18231f;
		_Camera.transform.localPosition = new Vector3(2.33f, 22.46f, -35.19f);
		Golfer.SetActive (true);
		Golfer.GetComponent<Animation> ().Play ("Stop");
	}

	/// <summary>
	/// Tells the other players through the BallHit RPC with the same power, then starts
	/// HitBallCore, which applies the force.
	/// </summary>
	public void HitBall(float power) {
		_power = power;
		animationHitBall = false;
		MultiplayerManager.instance.TriggerRPC ("BallHit", PhotonTargets.Others, _power);
		StartCoroutine("HitBallCore");
	}

	/// <summary>
	/// Takes no RPC route; HitBallCoreAI plays the animation, camera change and sound but adds no
	/// force.
	/// </summary>
	public void HitTehBall(float power) {
		_power = power;
		animationHitBall = false;
		StartCoroutine("HitBallCoreAI");
	}

	IEnumerator HitBallCoreAI() {
		float animationSpeed = 1f;
		float waitTime = .6f;
		Debug.Log ("<b>POWER --------->  " + _power + "</b>");
		if (_power >= 75) {
			PowerGolfer.SetActive(true);
			Golfer.SetActive(false);
			animationSpeed = 1f;
			waitTime = .6f;
		}else if (_power > 30) {
			animationSpeed = 1.5f;
			waitTime = .4f;
		}
		
		Golfer.GetComponent<Animation> ()["Putting"].speed = animationSpeed;
		Golfer.GetComponent<Animation> ().Play ("Putting");
		
		yield return new WaitForSeconds(waitTime);

		CourseController.Instance._IdleTimer = 0f;
		Golfer.SetActive (false);
		PowerGolfer.SetActive(false);
		_Camera.fieldOfView = 20.1f;
		_Camera.transform.localPosition = new Vector3(1f, 12.54f, -35.19f);
		
		_BallAudioSource.volume = 1;

		_BallAudioSource.PlayOneShot(_ballHit);

		StopCoroutine("HitBallCore");
	}

	IEnumerator HitBallCore() {
		float animationSpeed = 1f;
		float waitTime = .6f;
		Debug.Log ("<b>POWER --------->  " + _power + "</b>");
		// Example: power 80 swaps in PowerGolfer at speed 1 with a 0.6 s wait; power 50 keeps
		// Golfer at 1.5x with 0.4 s; power 30 or less keeps the defaults of 1x and 0.6 s.
		if (_power >= 75) {
			PowerGolfer.SetActive(true);
			Golfer.SetActive(false);
			animationSpeed = 1f;
			waitTime = .6f;
		}else if (_power > 30) {
			animationSpeed = 1.5f;
			waitTime = .4f;
		}
		
		Golfer.GetComponent<Animation> ()["Putting"].speed = animationSpeed;
		Golfer.GetComponent<Animation> ().Play ("Putting");
		
		// The wait is the swing's lead time before the force and sound.
		yield return new WaitForSeconds(waitTime);

		CourseController.Instance._IdleTimer = 0f;
		Golfer.SetActive (false);
		PowerGolfer.SetActive(false);
		_Camera.fieldOfView = 20.1f;
		_Camera.transform.localPosition = new Vector3(1f, 12.54f, -35.19f);
		
		ballHit = true;
		_BallAudioSource.volume = 1;

		_BallAudioSource.PlayOneShot(_ballHit);
		
		// Ownership is checked again so that only the owner's body is dynamic; AddForce has no
		// effect on a kinematic rigidbody.
		if (!MultiplayerManager.instance.aiInGame) {
			if (_BallTransform.gameObject.GetPhotonView().owner.ID == PhotonNetwork.player.ID){
				_BallRigidBody.isKinematic = false;		
			}else{
				_BallRigidBody.isKinematic = true;			
			}
		}else{
			_BallRigidBody.isKinematic = false;
		}
		
		// Forward with y zeroed and then normalised gives a horizontal unit vector; for example,
		// power 50 gives a 50-unit impulse along the rig's heading.
		Vector3 dir = _Transform.forward;
		dir.y = 0;
		_BallRigidBody.AddForce(dir.normalized * _power, ForceMode.Impulse);
		
		animationHitBall = true;

		StopCoroutine("HitBallCore");
	}
	
	public void InGoal(bool holeInOne) {
		StartCoroutine(InGoalCoroutine(holeInOne));
	}
	
	/// <summary>
	/// Hides the golfer, plays applause and shots only for a hole in one, then after half a second
	/// plays the CourseController's AudioSource.
	/// </summary>
	IEnumerator InGoalCoroutine(bool holeInOne){
		Golfer.SetActive (false);
		if (holeInOne) {
			_BallAttachmentAudioSource.PlayOneShot (_Applause);
			_BallAttachmentAudioSource.PlayOneShot (_Shots);
		}
		_BallAudioSource.volume = 1;
		yield return new WaitForSeconds(0.5f);
		CourseController.Instance.audio.Play();
	}

	/// <summary>
	/// Skipped while the ball's source is already playing, so rapid bounces do not stack hit
	/// sounds.
	/// </summary>
	public void HitWall(){
		if(!_BallAudioSource.isPlaying) {
			_BallAudioSource.volume = 1;

			_BallAudioSource.PlayOneShot(_ballHit);
		}
	}

	bool IsInLayerMask(GameObject obj, LayerMask layerMask) {
		// Example: layer 8 gives bit 256, and the result is true when the mask has that bit.
		int objLayerMask = (1 << obj.layer);
		if((layerMask.value & objLayerMask) > 0)
			return true;
		else
			return false;
	}
	
	public void OutOfBounds(){
		_BallAudioSource.volume = 1;
	}

	public void PlayGoalInHoleAudio() {
		_BallAudioSource.PlayOneShot(_BallInGoal);
	}


	public void ResetBall(){
		if (_Transform.position !=Vector3.zero) {
			return;
		}
		// Only a moving, non-kinematic ball is stopped and the golfer shown; a kinematic ball is
		// left as it is.
		if(_BallRigidBody != null && !_BallRigidBody.isKinematic) {
			_BallRigidBody.velocity = Vector3.zero;
			_BallRigidBody.angularVelocity = Vector3.zero;
			Golfer.SetActive (true);
		}
	}

}
