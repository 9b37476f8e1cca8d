/*
 * Declares swipe settings and a per-touch record of position, completion flag and start time.
 * Neither class has methods.
 */
using UnityEngine;


public class TouchInfo {
	public Vector2 touchPosition;
	public bool swipeComplete;
	public float timeSwipeStarted;
	
	
}

public class SwipeDrag : MonoBehaviour
{
   
    public int swipeLength;
    public int swipeVariance;
    public float timeToSwipe;

    private TouchInfo[] touchInfoArray;
    private int activeTouch = -1;



}
