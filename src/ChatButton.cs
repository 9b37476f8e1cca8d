/*
 * A quick-chat button keeps its pack and message ids; when pressed, it sends them to the other
 * players and closes the chat window.
 */
using UnityEngine;

public class ChatButton : MonoBehaviour {

	[SerializeField]
	private UILabel message;

	[SerializeField]
	private int messageID;

	[SerializeField]
	private int packID;

	public int GetID() { return messageID; }

	public void SetMessage(int ID, int PackID, string Message) {
		message.text = Message;
		messageID = ID;
		packID = PackID;
	}

	public void SendButtonMessage() {
		// The ids go out as one comma-joined string; for example, pack 2 and message 5 give "2,5".
		MultiplayerManager.instance.TriggerRPC("SendChatMessage", PhotonTargets.Others, packID + "," + messageID);
		AchievementManager.Instance.chatHandler.CloseWindow();
	}
}
