/*
 * When an object named with "Ball" leaves this trigger and the current player isn't in the goal,
 * the course controller shows and handles out-of-bounds.
 */
using UnityEngine;

public class OutOfBoundsController : MonoBehaviour
{
    void OnTriggerExit(Collider other)
    {
        Debug.Log("collision " + other.gameObject.name);
        if (other.gameObject.name.Contains("Ball") && !MultiplayerManager.instance.players.GetCurrentPlayer().IsInGoal )
        {
            CourseController.Instance.StartCoroutine("OtherShowOutOfBounds");

            CourseController.Instance.IsOutOfBounds(gameObject, other.gameObject, false);
        }
    }
}
