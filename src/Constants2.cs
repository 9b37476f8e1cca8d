/*
 * Static game-wide values and links that are read without an instance; the component itself does
 * nothing.
 */
using UnityEngine;

public class Constants2 : MonoBehaviour {
		
		public static int courseCount=0;
		public static bool courseFinished=false;
		public static int currentLevel;
		public static bool startAgain=false;
		public static string defaultApsURL = "amzn://apps/android?s=examplegames";
		
		
		public static string defaultURL = "https://m.games.example";
		
		public static string rateURL = "amzn://apps/android?s=examplegames";
		
		public static int par = 4;
		
		public static bool returnToMenu = true;
		
		/// <summary>
		/// Stays null until other code assigns a player picture.
		/// </summary>
		public static Texture2D playerImage = null;
		// Use this for initialization
		void Start () {	
	
		}
		
		// Update is called once per frame
		void Update () {
	
		}
}
