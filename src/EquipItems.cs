using UnityEngine;

/// <summary>
/// Example script showing how to equip an item from code.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		// With no IDs nothing is equipped, but the component is still removed below.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			// Adds the equipment component when it is missing, so found items always have
			// somewhere to go.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();
			// Random.Range with int arguments excludes the upper bound, so quality is one of 0 to
			// 11.
			int max = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int reference = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(reference);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(reference, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, max);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + reference);
			}
		}

		// This script is no longer needed
		Destroy(this);
	}
}
