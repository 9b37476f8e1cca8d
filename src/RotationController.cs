using UnityEngine;

public class RotationController : MonoBehaviour
{

    private Transform _Transform;
    public Vector3 _Direction;
    public float _Speed;

    // Use this for initialization
    void Start()
    {
        _Transform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // _Direction times _Speed gives degrees per second per axis, independent of frame rate.
        _Transform.Rotate(_Direction * Time.deltaTime * _Speed);
    }
}
