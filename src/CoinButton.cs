/*
 * Looks up itemName in the Unibiller catalogue at start and shows its localised price.
 */
using UnityEngine;

public class CoinButton : MonoBehaviour {

	public string itemName;
	public string price;
	public UILabel text;
	public bool oneTime;

	void Start () {
	
		PurchasableItem currentItem = Unibiller.GetPurchasableItemById(itemName);
		text.text = currentItem.localizedPriceString;
	}
}
