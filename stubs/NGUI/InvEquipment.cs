// Stand-in for NGUI's example inventory: what a character wears, one item per slot.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>
	/// Puts the item into its slot and returns what was there before (null if the slot was empty).
	/// An item without a slot is not equipped and is handed back.
	/// </summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null || item.baseItem.slot == InvBaseItem.Slot.None) return item;

		int index = (int)item.baseItem.slot;
		InvGameItem previous = mItems[index];
		mItems[index] = item;
		return previous;
	}

	/// <summary>
	/// The item worn in the slot, or null.
	/// </summary>
	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None) return null;
		return mItems[(int)slot];
	}
}
