/*
 * Sets the shared tournament hole count to the unlocked holes of every released world, capped at
 * 18, and mirrors it into a label.
 */
using UnityEngine;

public class RandomController : MonoBehaviour {

	public UILabel ui;
	public static int tournamentNumber = 1;
	public static int max; 
	public int old_tournamentNumber = -1;
	// Use this for initialization
	void Start () {
		tournamentNumber = 1;
		max = 0;
		// Reads RotatePlanet.levelThemes, so that table must already be built.
		for(int i = 0; i < RotatePlanet.levelThemes.Length; i++)
		{
			if(RotatePlanet.levelThemes[i].released)
			{
				max += RotatePlanet.levelThemes[i].unlocked;
			}
		}
		if(max > 18)
		{
			max = 18;
		}
		tournamentNumber = max;
		ui.text = tournamentNumber.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Another script may change the static value; the label is rewritten only when it differs
		// from the last shown one.
		if(tournamentNumber != old_tournamentNumber)
		{
			ui.text = tournamentNumber.ToString();
			old_tournamentNumber = tournamentNumber;
		}

	}
}
