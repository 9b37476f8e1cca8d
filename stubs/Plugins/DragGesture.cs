// Stand-in for FingerGestures' DragGesture: a drag as the recognizer reports it to OnDrag.
using UnityEngine;

public class DragGesture
{
	/// <summary>
	/// How far the finger moved since the last report, in screen pixels.
	/// </summary>
	public Vector2 DeltaMove { get; set; }
}
