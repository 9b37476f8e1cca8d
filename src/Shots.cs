using UnityEngine;

/// <summary>
/// A recorded round: the power and aim of each shot, in order.
/// </summary>
[System.Serializable]
public class Shots
{
	public float[] power = new float[0];
	public Quaternion[] shots = new Quaternion[0];
}
