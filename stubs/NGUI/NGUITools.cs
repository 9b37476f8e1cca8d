// Stand-in for NGUI's NGUITools: the one helper the game uses.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A random whole number from min to max, both included.
	/// </summary>
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}
}
