/*
 * Holds a product ID and, on start, asks the MicroTrans to fill a label with its price.
 */
using UnityEngine;

public class Purchase : MonoBehaviour {
	[SerializeField]
	private string ID;
	[SerializeField]
	private MicroTrans mt;
	[SerializeField]
	private UILabel text;

	public string GetID()
	{
		return ID;
	}

	void Start()
	{
		if(text != null)
		{
			mt.GetPrice(this, text);
		}
	}
}
