using UnityEngine;

public class MenuCameraController : MonoBehaviour {

	// Use this for initialization
    private Transform _Transform;
    public float _RotateSpeed;
    public float _Angle;

	void Start () {
        _Transform = transform;
        _Angle = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {

        _Angle += Time.deltaTime * _RotateSpeed;
        // The angle grows with time but stays at 360; it does not wrap back to 0.
        _Angle = Mathf.Clamp(_Angle, 0.0f, 360.0f);
        _Transform.eulerAngles = new Vector3(_Transform.eulerAngles.x, _Angle, _Transform.eulerAngles.z);

	}
}
