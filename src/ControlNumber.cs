/*
 * Menu buttons step RandomController.tournamentNumber between 1 and RandomController.max and start
 * a random tournament with that number.
 */
using UnityEngine;

public class ControlNumber : MonoBehaviour {
	public static int number=0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ClickUp(){
		// Counting up stops at max and counting down stops at 1, so the value stays in that range
		// if it starts there.
		if (RandomController.tournamentNumber< RandomController.max) {
			RandomController.tournamentNumber ++;
				}
	}

	public void ClickDown(){
		if (RandomController.tournamentNumber > 1) {
			RandomController.tournamentNumber --;
				}
	}

	public void StartTournament(){
						RotatePlanet.generateRandomCourse(RandomController.tournamentNumber);
			}

	public void GoBack(){
		}
}
