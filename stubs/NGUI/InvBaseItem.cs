// Stand-in for NGUI's example inventory: an item as the database describes it.

[System.Serializable]
public class InvBaseItem
{
	/// <summary>
	/// Where on the character an item is worn. None cannot be equipped.
	/// </summary>
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Shoulders,
		Bracers,
		Boots,
		Trinket,
	}

	public int id;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}
