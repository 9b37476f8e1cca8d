// Stand-in for NGUI's example inventory: one instance of a database item, with its own quality and level.

[System.Serializable]
public class InvGameItem
{
	/// <summary>
	/// How good this instance is, worst first.
	/// </summary>
	public enum Quality
	{
		Broken,
		Poor,
		Worn,
		Plain,
		Common,
		Sturdy,
		Fine,
		Superior,
		Rare,
		Enchanted,
		Epic,
		Legendary,
	}

	public int id;
	public InvBaseItem baseItem;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		this.id = id;
		this.baseItem = baseItem;
	}
}
