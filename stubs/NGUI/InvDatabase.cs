// Stand-in for NGUI's example inventory: a scene's list of item definitions, looked up by id.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	/// <summary>
	/// The enabled databases in the scene, in the order they were enabled.
	/// </summary>
	public static readonly List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	static InvDatabase()
	{
		Host.Reset += delegate { list.Clear(); };
	}

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>
	/// The item with this id from any database in the scene, or null.
	/// </summary>
	public static InvBaseItem FindByID(int id)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			InvDatabase db = list[i];
			if (db == null || db.items == null) continue;

			for (int j = 0; j < db.items.Count; ++j)
			{
				InvBaseItem item = db.items[j];
				if (item != null && item.id == id) return item;
			}
		}
		return null;
	}
}
