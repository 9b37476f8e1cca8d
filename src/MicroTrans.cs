/*
 * Connects the billing library to the UI and the save data. Start subscribes handlers for
 * completed, failed and restored transactions, and the public methods start purchases and restores
 * and look up prices. Each handler writes to the shared error window through ErrorMessage and then
 * shows it. Completed or restored transactions for the two product IDs checked here set flags in
 * MultiplayerManager.instance.save, which SaveToPrefs then persists.
 */
using UnityEngine;

public class MicroTrans : MonoBehaviour {

	public GameObject errorWindow;
	public GameObject coinWindow;
	public GameObject premiumWindow;
	public BlueBarThing blueBar;

	public static string errorMessage = string.Empty;
	
	/// <summary>
	/// Handlers are attached only here, so this component must have started before any purchase or
	/// restore can report back to it.
	/// </summary>
	void Start () {

		Unibiller.onTransactionsRestored += onTransactionsRestored;

		Unibiller.onPurchaseFailed += onFailed;

		Unibiller.onPurchaseCompleteEvent += onPurchased;
		
	}


	
	private void onPurchased(Unibill.PurchaseEvent e) {

		Debug.Log("Purchase OK: "+e.PurchasedItem.Id);
		Debug.Log("Receipt: "+e.Receipt);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
		errorWindow.GetComponent<ErrorMessage>().ChangeMessage(e.PurchasedItem.name, "Purchase processed successfully", null);
		errorWindow.SetActive(true);

		// This product sets the save's advert flag; MultiplayerManager.NextLevel loads an
		// interstitial only while GetAdvert() is false.
		if(e.PurchasedItem.Id == "com.torvato.multiplayerminigolfnoadverts"){
			MultiplayerManager.instance.save.SetAdvert(true);
			Debug.Log("onpurchased disable ads");
		}

		// A purchase makes theme 3 both owned and current, while a restore only marks it owned.
		if(e.PurchasedItem.Id == "com.fog.golfseasonal") {
			MultiplayerManager.instance.save.SetOwned(3, ItemType.THEME);
			MultiplayerManager.instance.save.SetCurrent(ItemType.THEME, 3);
			Debug.Log("onpurchased halloween special");
		}

		// Saving after both checks persists whichever flags were set; the name-change panel opens
		// afterwards.
		MultiplayerManager.instance.save.SaveToPrefs();
		blueBar.OpenChangeName();
	}
	
	private void onCancelled(PurchasableItem item) {
		
		errorMessage = "Purchase cancelled: "+item.name;
		errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Purchase Cancelled", "You cancelled the purchase of "+item.name, null);
		errorWindow.SetActive(true);
	}
	private void onDeferred(PurchasableItem item) {
		errorMessage = "Purchase deferred blud: "+item.name;
		errorWindow.SetActive(true);
		coinWindow.SetActive(false);
	}
	
	private void onFailed(Unibill.PurchaseFailedEvent item) {
		
		errorMessage = "Purchase failed: "+item.Message;
		errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Purchase Failed", item.Message, null);
		errorWindow.SetActive(true);
	}
	
	///RESTORE PURCHASE AFTER DELETION
	private void onTransactionsRestored (bool success) {
		Debug.Log("restowing");
		errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Transactions Restored", string.Empty, null);
		errorWindow.SetActive(true);
		
		// Restore rebuilds flags from purchase counts, so any count above zero grants the item
		// again.
		if(Unibiller.GetPurchaseCount("com.torvato.multiplayerminigolfnoadverts") > 0){
			MultiplayerManager.instance.save.SetAdvert(true);
			Debug.Log("ADVERTS ENABLED");
		}

		if(Unibiller.GetPurchaseCount("com.fog.golfseasonal") > 0) {
			MultiplayerManager.instance.save.SetOwned(3, ItemType.THEME);
			Debug.Log("HALLOWEEN SEASONAL");
		}
	

		MultiplayerManager.instance.save.SaveToPrefs();
	}
	
	public void RestorePurchases(){
		Unibiller.restoreTransactions();
	}
	
	public void MakePurchase(Purchase name){

		Debug.Log("ONE TIME PURCHASE:  "+Unibiller.GetPurchaseCount(name.GetID()));
		Unibiller.initiatePurchase(name.GetID(), string.Empty);

	}
	
	public void MakeOneTimePurchase(Purchase name){
		Debug.Log("ONE TIME PURCHASE:  "+Unibiller.GetPurchaseCount(name.GetID()));
		// A purchase starts for any count other than exactly 1; a count of 1 shows the
		// already-owned message instead.
		if(Unibiller.GetPurchaseCount(name.GetID()) != 1){
			Unibiller.initiatePurchase(name.GetID(), string.Empty);
		}
		else{
			errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Item Already Owned", "If you're having problems, try clicking on restore purchases", null);
			errorWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Writes the store's localized price for the item's ID into the label.
	/// </summary>
	public void GetPrice(Purchase name, UILabel text){
		text.text = Unibiller.GetPurchasableItemById(name.GetID()).localizedPriceString;
	}

}
