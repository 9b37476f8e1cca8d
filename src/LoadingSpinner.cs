/*
 * Animates a spinner in nine steps, one every 0.075 s, so a full turn takes about 0.675 s. Each
 * step sets a fixed Z rotation of 40 degrees per step and a small offset from the position
 * recorded in Start.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour
{
	float rotateTimer;
	float rotatePosition;
	Vector3 pos;

	void Start()
	{
		pos = transform.position;
	}

	void Update()
	{
		rotateTimer += Time.deltaTime;

		// Resetting to zero drops any overshoot, so on slow frames steps can come slightly more
		// than 0.075 s apart.
		if (rotateTimer >= 0.075f)
		{
			rotateTimer = 0f;
			rotatePosition += 1f;
		}

		// Step 9 wraps to 0 in the same frame it is reached, so it is never drawn. The exact
		// equality tests hold because this value only ever gains whole 1f increments.
		if (rotatePosition == 9f)
		{
			rotatePosition = 0f;
		}


		if (rotatePosition == 0f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,0f);
			transform.position = new Vector3(pos.x+0.012f,pos.y,pos.z);
		}

		if (rotatePosition == 1f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,40f);
			transform.position = new Vector3(pos.x+0.011f,pos.y,pos.z);
		}

		if (rotatePosition == 2f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,80f);
			transform.position = new Vector3(pos.x+0.012f,pos.y,pos.z);
		}

		if (rotatePosition == 3f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,120f);
			transform.position = new Vector3(pos.x+0.01f,pos.y,pos.z);
		}

		if (rotatePosition == 4f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,160f);
			transform.position = new Vector3(pos.x+0.008f,pos.y,pos.z);
		}

		if (rotatePosition == 5f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,200f);
			transform.position = new Vector3(pos.x+0.004f,pos.y,pos.z);
		}

		if (rotatePosition == 6f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,240f);
			transform.position = new Vector3(pos.x+0.005f,pos.y-0.005f,pos.z);
		}

		if (rotatePosition == 7f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,280f);
			transform.position = new Vector3(pos.x+0.008f,pos.y-0.005f,pos.z);
		}

		if (rotatePosition == 8f)
		{
			transform.rotation = Quaternion.Euler(0f,0f,320f);
			transform.position = new Vector3(pos.x+0.011f,pos.y-0.005f,pos.z);
		}
	}
}
