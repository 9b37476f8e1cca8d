/// <summary>
/// A set of chat lines bought together. PackID is also the pack's index in ChatHandler's list.
/// </summary>
[System.Serializable]
public class ChatPack
{
	public int PackID;
	public string[] PackMessages;
}
