/*
 * Moves an object back and forth between its starting local position and _EndPosition. On each
 * physics step it eases toward the current target and reverses once it comes close.
 */
using UnityEngine;

public class MovingWallController : MonoBehaviour
{
    public Vector3 _StartPosition;
    public Vector3 _EndPosition;
    public float _Speed;
    public bool _Direction;

    private Transform _Transform;
    // Use this for initialization
    void Start()
    {
        _Transform = transform;
        // The start value set in the inspector is replaced by wherever the object sits at Start.
        _StartPosition = _Transform.localPosition;
        _Direction = false;
    }

    void FixedUpdate()
    {
        if (!_Direction)
        {
            // Lerp by a fixed fraction covers _Speed of the remaining gap on each step, so the
            // wall slows near the end. At 0.1 over a 10-unit gap it moves 1 unit, then 0.9.
            _Transform.localPosition = Vector3.Lerp(_Transform.localPosition, _EndPosition, _Speed);

            // The tolerance is a tenth of the distance between the two ends. From (0,0,0) to
            // (10,0,0) it flips within 1 unit.
            if ((_Transform.localPosition - _EndPosition).sqrMagnitude <= ((_EndPosition - _StartPosition) * 0.1f).sqrMagnitude)
            {
                _Direction = !_Direction;
            }
        }
        else
        {
            _Transform.localPosition = Vector3.Lerp(_Transform.localPosition, _StartPosition, _Speed);

            if ((_Transform.localPosition - _StartPosition).sqrMagnitude <= ((_EndPosition - _StartPosition) * 0.1f).sqrMagnitude)
            {
                _Direction = !_Direction;
            }

        }
    }
}
