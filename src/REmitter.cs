/*
 * Alternates random play and pause spans; a check every 1.5 seconds restarts the cycle once ready.
 */
using UnityEngine;
using System.Collections;

public class  REmitter : MonoBehaviour {

	ParticleSystem pS;

	bool isReady;

	public int minSec = 1;
	public int maxSec = 12;


	void Start ()
	{
		pS = GetComponent<ParticleSystem>();
		StartCoroutine(Timer ());
		InvokeRepeating ("Holder",0f,1.5f);
	}

	IEnumerator Timer()
	{
		isReady = false;
		pS.Play(true);

		// Integer Random.Range excludes its maximum, so the defaults give 1 to 11 seconds.
		yield return new WaitForSeconds(Random.Range (minSec,maxSec));
		pS.Stop(true);

		yield return new WaitForSeconds(Random.Range (minSec,maxSec));
		isReady = true;
	}

	void Holder()
	{
		if(isReady)
			StartCoroutine (Timer());
	}
}
