/*
 * Drives a shop tab that cycles through a serialized array of item data, shows one matching theme
 * object at a time, and labels the price and action button for the item on display. The index
 * _itemIterator is shared by every method: OnEnable seeds it from the saved current selection,
 * Next and Previous step it with wraparound, and UpdateDisplay reads it to refresh the labels
 * every frame. BuyItem picks a route from the item's cost type: equip directly, start a real-money
 * purchase through Unibiller, check the player's level, or hand off to the shop system. Real-money
 * purchases subscribe onPurchased just before starting, and the callback unsubscribes itself when
 * it has run.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219

/// <summary>
/// Handle changing current 
/// </summary>
public class ThemeShop : MonoBehaviour
{

    /// <summary>
    /// Indexed by the same _itemIterator as themes, so themes needs at least as many entries as
    /// this array.
    /// </summary>
    [SerializeField]
    private BallData[] _ballData;

    [SerializeField]
    private UILabel _price;
    [SerializeField]
    private UILabel _buttonText;

    [SerializeField]
    private UILabel _buttonName;

    [SerializeField]
    private ShopSystem shop;

    /// <summary>
    /// Index into _ballData of the item on display; Next and Previous keep it within 0 to Length -
    /// 1.
    /// </summary>
    private int _itemIterator;

    [SerializeField]
    private GameObject[] themes;

    [SerializeField]
    private GameObject errorWindow;

    [SerializeField]
    private GameObject ballTrail;

    /// <summary>
    /// Static, so it is shared by every ThemeShop instance.
    /// </summary>
    public static bool gotoPromo = false;
    public static int promoNum;
    private string errorMessage = string.Empty;

    void OnEnable()
    {
        // The category comes from the saveTag of the entry at the index before it is reseeded. Any
        // tag other than Theme, Ball or ChatPacks falls through to TRAIL.
        ItemType item;

        if (_ballData[_itemIterator].saveTag == "Theme")
            item = ItemType.THEME;
        else if (_ballData[_itemIterator].saveTag == "Ball")
            item = ItemType.BALL;
        else if (_ballData[_itemIterator].saveTag == "ChatPacks")
            item = ItemType.CHATPACK;
        else
            item = ItemType.TRAIL;

        // Reseeds the index from the saved selection for that category, so reopening the tab shows
        // the item that is currently equipped.
        _itemIterator = MultiplayerManager.instance.save.GetCurrent(item);

        if (_ballData[_itemIterator].saveTag == "Theme" && gotoPromo)
        {
        }

        UpdateDisplay();
    }

    /// <summary>
    /// Refreshing every frame keeps the labels in step with save changes made elsewhere, such as a
    /// buy finished through the shop system.
    /// </summary>
    void Update()
    {
        UpdateDisplay();
    }

    /// <summary>
    /// Called when the ball is again awake
    /// </summary>
    private void WakeBall()
    {
        // Refreshes the labels, then shows the trail object again; BuyItem hides it when an error
        // window or buy dialog opens.
        UpdateDisplay();
        //We only really show balls in this tab so go with that
        if (ballTrail)
            ballTrail.SetActive(true);
    }

    public void Next()
    {
        // Wraps past the end: with 5 entries, index 4 steps to 0.
        _itemIterator++;

        if (_itemIterator > _ballData.Length - 1)
            _itemIterator = 0;

        // May step again in the same direction to skip a disabled item that is not owned.
        CheckDisabled(false);

        UpdateDisplay();
    }

    public void Previous()
    {
        _itemIterator--;

        // Wraps below zero: with 5 entries, index 0 steps back to 4.
        if (_itemIterator < 0)
            _itemIterator = _ballData.Length - 1;

        CheckDisabled(true);

        UpdateDisplay();
    }

    private void CheckDisabled(bool previous)
    {
        ItemType item = ItemType.THEME;
        if (_ballData[_itemIterator].saveTag == "Theme")
            item = ItemType.THEME;
        else if (_ballData[_itemIterator].saveTag == "Ball")
            item = ItemType.BALL;
        else if (_ballData[_itemIterator].saveTag == "Trail")
            item = ItemType.TRAIL;
        else if (_ballData[_itemIterator].saveTag == "ChatPacks")
            item = ItemType.CHATPACK;


        if (MultiplayerManager.instance.save.GetCurrent(item) == _itemIterator)
        {

            // UpdateDisplay runs right after this in Next and Previous and sets this label again.
            _price.text = "Equipped";

        }

        // A disabled entry is skipped unless it is owned. Next and Previous call back here, so a
        // run of disabled entries is skipped one by one.
        if (_ballData[_itemIterator].disabled && !MultiplayerManager.instance.save.GetOwned(_itemIterator, item))
        {

            if (previous)
                Previous();
            else
                Next();
        }



    }

    /// <summary>
    /// Make a one time purchase
    /// </summary>
    /// <param name="name">purchase name to purchase and to subscribe to when purchased</param>
    public void MakeOneTimePurchase(string name)
    {
        UnityEngine.Debug.Log("ONE TIME PURCHASE:  " + Unibiller.GetPurchaseCount(name));

        // Unibiller's purchase count for the id gates the purchase: a count of exactly 1 counts as
        // already owned and shows the error window instead.
        if (Unibiller.GetPurchaseCount(name) != 1)
        {
            Unibiller.initiatePurchase(name, string.Empty);
        }
        else
        {
            errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Item Already Owned", "If you're having problems, try clicking on restore purchases", null);
            errorWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Add event listeners to Unibiller for the purchase complete event.
    /// </summary>
    public void addEventListeners()
    {
        // BuyItem calls this right before MakeOneTimePurchase, so onPurchased is listening when
        // the purchase completes.
        Unibiller.onPurchaseCompleteEvent += onPurchased;
    }

    /// <summary>
    /// Remove the event listeners from Unibiller.
    /// </summary>
    public void removeEventListeners()
    {
        Unibiller.onPurchaseCompleteEvent -= onPurchased;
    }

    /// <summary>
    /// Callback when a purchase is successful.
    /// </summary>
    /// <param name="e">The completed purchase event.</param>
    private void onPurchased(Unibill.PurchaseEvent e)
    {
        // After logging, onPurchased shows a success window and applies effects for two product
        // ids. One sets the advert flag in the save; the other grants theme 3. It then sends an
        // analytics hit, saves and unsubscribes.
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);
        Debug.Log(string.Format("{0} has now been purchased {1} times.",
                e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        errorWindow.GetComponent<ErrorMessage>().ChangeMessage(e.PurchasedItem.name, "Purchase processed successfully", null);
        errorWindow.SetActive(true);

        if (e.PurchasedItem.Id == "com.torvato.multiplayerminigolfnoadverts")
        {
            MultiplayerManager.instance.save.SetAdvert(true);
            UnityEngine.Debug.Log("onpurchased disable ads");
        }

        if (e.PurchasedItem.Id == "com.fog.golfseasonal")
        {
            // Theme 3 is marked owned and also made current, so the bought theme is equipped at
            // once.
            MultiplayerManager.instance.save.SetOwned(3, ItemType.THEME);
            MultiplayerManager.instance.save.SetCurrent(ItemType.THEME, 3);
            UnityEngine.Debug.Log("onpurchased halloween special");
        }

        Analytics.gua.addEventCategory("Premium");
        Analytics.gua.addScreenName(e.PurchasedItem.Id);
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();

        MultiplayerManager.instance.save.SaveToPrefs();

        removeEventListeners();
    }

    private void onCancelled(PurchasableItem item)
    {
        // Keeps the text in errorMessage, shows a cancel window and unsubscribes the purchase
        // handler.
        errorMessage = "Purchase cancelled: " + item.name;
        errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Purchase Cancelled", "You cancelled the purchase of " + item.name, null);
        errorWindow.SetActive(true);
        removeEventListeners();
    }

    public void BuyItem()
    {
        UnityEngine.Debug.Log("Buying Item");
        ItemType item;

        // Same tag mapping as OnEnable; unknown tags become TRAIL.
        if (_ballData[_itemIterator].saveTag == "Theme")
            item = ItemType.THEME;
        else if (_ballData[_itemIterator].saveTag == "Ball")
            item = ItemType.BALL;
        else if (_ballData[_itemIterator].saveTag == "ChatPacks")
            item = ItemType.CHATPACK;
        else
            item = ItemType.TRAIL;

        // A free item, or one already owned (checked by its ballNumber), is equipped by storing
        // the index as the current selection for its category.
        if (_ballData[_itemIterator].type == PurchaseCost.Free || MultiplayerManager.instance.save.GetOwned(_ballData[_itemIterator].ballNumber, item))
        {
            UnityEngine.Debug.Log("Equipping item");
            MultiplayerManager.instance.save.SetCurrent(item, _itemIterator);
        }
        else if (_ballData[_itemIterator].type == PurchaseCost.RealMoney)
        {
            addEventListeners();
            MakeOneTimePurchase(_ballData[_itemIterator].purchaseName);
        }
        else if (_ballData[_itemIterator].type == PurchaseCost.XP)
        {
            // XP items are never bought: reaching levelCost is enough to equip them.
            if (AchievementManager.Instance.Level >= _ballData[_itemIterator].levelCost)
            {
                UnityEngine.Debug.Log("Equipping item");
                MultiplayerManager.instance.save.SetCurrent(item, _itemIterator);
            }
            else
            {
                // Passes this gameObject to the error message and hides the trail while the window
                // is up.
                errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Reward Unlock", "You'll need to play more matches or earn more awards to unlock this", this.gameObject);
                errorWindow.SetActive(true);
                this.ballTrail.SetActive(false);
            }
        }
        else
        {
            // Any other cost type opens the shop's buy flow with this item and the trail object,
            // which is hidden while it is open.
            shop.OpenBuy(_ballData[_itemIterator], null, ballTrail);
            if (ballTrail)
                ballTrail.SetActive(false);

        }

        // Every route relabels and saves here; a real-money purchase finishes later, in
        // onPurchased.
        UpdateDisplay();
        MultiplayerManager.instance.save.SaveToPrefs();
    }

    /// <summary>
    /// Enable current
    /// </summary>
    private void UpdateThemes()
    {
        // Deactivates every theme, then activates the one at the index, so exactly one theme
        // object stays active.
        foreach (var theme in themes)
        {
            theme.SetActive(false);
        }

        themes[_itemIterator].SetActive(true);
    }

    private void UpdateDisplay()
    {
        UpdateThemes();
        // BALL is kept if the tag matches none of the cases below.
        ItemType item = ItemType.BALL;

        if (_ballData[_itemIterator].saveTag == "Theme")
            item = ItemType.THEME;
        else if (_ballData[_itemIterator].saveTag == "Ball")
            item = ItemType.BALL;
        else if (_ballData[_itemIterator].saveTag == "Trail")
            item = ItemType.TRAIL;
        else if (_ballData[_itemIterator].saveTag == "ChatPacks")
            item = ItemType.CHATPACK;


        // The button defaults to EQUIP; only the unowned coin, real-money and under-level cases
        // switch it to BUY.
        _buttonText.text = "EQUIP";

        // Labels follow this order: Equipped, Free, Owned, then cost type. For example, a Coins
        // item with coinPrice 200 that is neither current nor owned shows "Price: 200" with BUY.
        if (MultiplayerManager.instance.save.GetCurrent(item) == _itemIterator)
        {

            _price.text = "Equipped";

        }
        else if (_ballData[_itemIterator].type == PurchaseCost.Free)
        {

            _price.text = "Free";
        }
        else if (MultiplayerManager.instance.save.GetOwned(_ballData[_itemIterator].ballNumber, item))
        {

            _price.text = "Owned";

        }
        else if (_ballData[_itemIterator].type == PurchaseCost.Coins)
        {

            _price.text = "Price: " + _ballData[_itemIterator].coinPrice;
            _buttonText.text = "BUY";
        }
        else if (_ballData[_itemIterator].type == PurchaseCost.RealMoney)
        {
            // Shows the store's localized price string for the item found by its purchase name.
            _price.text = "Price: " + Unibiller.GetPurchasableItemById(_ballData[_itemIterator].purchaseName).localizedPriceString;
            _buttonText.text = "BUY";
    
        }
        else if (_ballData[_itemIterator].type == PurchaseCost.XP)
        {
            // For XP items, reaching the level is shown as Owned even without a save entry.
            if (AchievementManager.Instance.Level >= _ballData[_itemIterator].levelCost)
            {
                _price.text = "Owned";
                _buttonText.text = "EQUIP";
            }
            else
            {
                _price.text = "Level: " + _ballData[_itemIterator].levelCost;
                _buttonText.text = "BUY";
            }
        }

        _buttonName.text = _ballData[_itemIterator].itemName;

    }

}
