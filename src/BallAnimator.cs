using UnityEngine;

public class BallAnimator : MonoBehaviour
{
    public ParticleSystem particles;

    public BallAnimator()
    {
    }

    /// <summary>
    /// Replays the effect; particles must be assigned in the Inspector or this throws.
    /// </summary>
    public void RespawnAnimation()
    {
        particles.Play();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
