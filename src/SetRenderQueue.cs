/*
 * At start, sets queue on the first shared material, then applies queues by index up to the
 * shorter of the two lengths.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
[AddComponentMenu("Effects/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	
	public int[] queues;
	public int queue = 1;

	protected void Start () {
		if (!renderer || !renderer.sharedMaterial || queues == null)
			return;
		renderer.sharedMaterial.renderQueue = queue;
		for (var i = 0; i < queues.Length && i < renderer.sharedMaterials.Length; i++)
			renderer.sharedMaterials[i].renderQueue = queues[i];
	}
	
}
