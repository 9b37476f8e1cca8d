/*
 * Swaps the ball's visible mesh for an effect object and back again.
 */
using UnityEngine;

public class BallController : MonoBehaviour {

	public MeshRenderer Ball;
	public GameObject effect;

	public void ShowEffect() {
		Ball.enabled = false;
		effect.SetActive(true);
	}
	
	public void HideEffect() {
		Ball.enabled = true;
		effect.SetActive(false);
	}
}
