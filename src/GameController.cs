/*
 * Declares an empty behaviour component with no fields or methods.
 */
using UnityEngine;
using GoogleUniversalAnalytics;



public class GameController : MonoBehaviour {
	
}
