/*
 * Each frame, casts a ray from this object toward the ball out to DistanceToPlayer and sets alpha
 * 0.8 on every wall in _Walls that it hits.
 */
using UnityEngine;

public class ClearSight : MonoBehaviour {
	
	public LayerMask _Walls;
	public float DistanceToPlayer = 5f;
	
	// Update is called once per frame
	void Update () {
		Vector3 dir = BallAttachmentController.Instance._BallTransform.position - transform.position;
		dir.Normalize();
		RaycastHit[] hits = Physics.RaycastAll(transform.position, dir, DistanceToPlayer, _Walls);
		foreach(RaycastHit hit in hits) {
			Renderer wall = hit.collider.renderer;
			if(wall == null) {
				continue;
			}
			// Reading material gives this renderer its own material instance; the alpha shows only
			// with a transparent shader.
			Color color = wall.material.color;
			color.a = 0.8f;
			wall.material.color = color;
		}
	}

	/// <summary>
	/// Editor gizmo that draws the same ray.
	/// </summary>
	void OnDrawGizmos() {
		Vector3 dir = BallAttachmentController.Instance._BallTransform.position - transform.position;
		dir.Normalize();
		Gizmos.DrawRay(transform.position, dir * DistanceToPlayer);
	}
}
