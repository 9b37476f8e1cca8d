/*
 * When something enters this trigger, it starts the goal display and sends other players a message
 * number by RPC.
 */
using UnityEngine;

public class GoalController : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        CourseController.Instance.StartCoroutine("ShowInGoal");
        // Message 2 is sent only when the current par is 1.
        if (MultiplayerManager.instance.players.GetCurrentPlayer().currentPar != 1)
        {
            MultiplayerManager.instance.TriggerRPC("ShowMessage", PhotonTargets.Others, 1);
        }
        else
        {
            MultiplayerManager.instance.TriggerRPC("ShowMessage", PhotonTargets.Others, 2);
        }

    }
}
