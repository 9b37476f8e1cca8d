using UnityEngine;

/// <summary>
/// This script shows how to create a wild instance of an item without it being in the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		var list = InvDatabase.list[0].items;
		// Prevents list[0] being read from an empty list.
		if (list.Count == 0) return;

		// The upper bound is excluded, so quality is 0 to 11.
		int max = 12;
		int index = Random.Range(0, list.Count);
		var baseItem = list[index];
		// The position in the first database list is passed as the item ID, not an ID from the
		// database.
		InvGameItem item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, max);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
