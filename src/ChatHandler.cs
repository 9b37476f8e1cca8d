/*
 * Builds the list of chat messages from owned packs and pages them onto a fixed set of buttons.
 * Start marks pack 0 as owned, then EquipMessages flattens every owned pack into ChatMessage
 * entries numbered from 0 within each pack. AddMessages fills the buttons for the current page,
 * and PageUp and PageDown wrap around at the ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatHandler : MonoBehaviour {
	[SerializeField]
	 private ChatPack[] _chatPacks;

	 [SerializeField]
	public static List<ChatMessage> _equippedMessages;

	 [SerializeField]
	 private ChatButton[] _messageButtons;

	[SerializeField]
	int _pageNumber;

	void Start() {
		MultiplayerManager.instance.save.SetOwned(0, ItemType.CHATPACK);
		EquipMessages();
	}

	void EquipMessages() {
		_equippedMessages = new List<ChatMessage>();
		foreach (ChatPack pack in _chatPacks) {
			if (MultiplayerManager.instance.save.GetOwned(pack.PackID, ItemType.CHATPACK)) {
				int mess = 0;
				foreach (string message in pack.PackMessages) {
					ChatMessage cm = new ChatMessage();
					cm.PackID = pack.PackID;
					cm.MessageID = mess;
					cm.Message = message;
					_equippedMessages.Add(cm);
					mess++;
				}
			}
		}
		AddMessages();
	}

	public void CloseWindow() { gameObject.SetActive(false); }

	public void OpenWindow() { gameObject.SetActive(true); }

	public string GetMessage(int packID, int messageID) {
		// packID is used as a position in _chatPacks and is not matched against PackID.
		return _chatPacks[packID].PackMessages[messageID];
	}

	void AddMessages() {
		// Example: with 4 buttons, page 2 and 9 messages, n starts at 8, the first button shows
		// message 8 and the other three are hidden.
		int n = _pageNumber * _messageButtons.Length;
		for (int i = 0; i < _messageButtons.Length; i++) {
			if (n > _equippedMessages.Count - 1) {
				_messageButtons[i].gameObject.SetActive(false);
			} else {
				_messageButtons[i].gameObject.SetActive(true);
				_messageButtons[i].SetMessage(_equippedMessages[n].MessageID, _equippedMessages[n].PackID, _equippedMessages[n].Message);
			}
			n++;
		}
	}

	public void PageUp() {
		if (_pageNumber > 0) {
			_pageNumber--;
		} else {
			_pageNumber = GetMaxPage();
		}
		AddMessages();
	}

	public void PageDown() {
		if (_pageNumber < GetMaxPage()) {
			_pageNumber++;
		} else {
			_pageNumber = 0;
		}
		AddMessages();
	}

	int GetMaxPage() {
		if (_equippedMessages.Count == 0) {
			return 0;
		}
		// Last page index: 9 messages over 4 buttons gives (9-1)/4 = 2.
		return ((_equippedMessages.Count - 1) / _messageButtons.Length);
	}

}
