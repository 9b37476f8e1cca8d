/*
 * Sends a chat label's text to other players as an RPC.
 */
using UnityEngine;

public class SendChat : MonoBehaviour
{
    public void SendMessage(UILabel chatMessage)
    {
        MultiplayerManager.instance.TriggerRPC("SendChatMessage", PhotonTargets.Others, chatMessage.text);
    }
}
