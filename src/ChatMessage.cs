/// <summary>
/// One equipped chat line, with the pack and index it is sent by.
/// </summary>
public class ChatMessage
{
	public int PackID;
	public int MessageID;
	public string Message;
}
