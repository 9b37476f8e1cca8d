using UnityEngine;

/// <summary>
/// Carries a UILabel reference and has no behaviour of its own.
/// </summary>
public class Connecterer : MonoBehaviour {
	
	public UILabel label;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
