/*
 * Runs the theme, trail and ball shop screens. Opening it shows one window (index 4 when
 * ThemeShop.gotoPromo is set, otherwise the static nextWindow) and refreshes every theme and trail
 * button from the save. UnlockTheme equips an item the player may use or passes it to OpenBuy.
 * OpenBuy stores the item's price, save tag and number in fields and shows the buy window if the
 * coins cover it. YesBuy, called from that window, reads those fields to debit the coins, mark the
 * item owned and equipped, and save, so OpenBuy must run first.
 */
using UnityEngine;

/// <summary>
/// Coins items are bought, and XP items unlock once the player reaches their level cost. Free items
/// are always owned; RealMoney items are bought through the store.
/// </summary>
public enum PurchaseCost { Coins, XP, Free, RealMoney }

public class ShopSystem : MonoBehaviour {

	public themeButton[] themes;
	public themeButton[] trails;

	public GameObject buyWindow;
    public GameObject ErrorWindow;
	public GameObject[] shopWindows;
	public GameObject errorWindow;
	/// <summary>
	/// Static, so it is read by the next OnEnable; NewWindow and SwitchScreen set it back to 0
	/// after each switch, which makes window 0 the default.
	/// </summary>
	public static int nextWindow = 0;

    public bool refreshNeeded;

    /// <summary>
    /// Filled by an OpenBuy overload and read by YesBuy when the purchase is confirmed.
    /// </summary>
    private int price;
    private int levelCost;
    private string saveTag;
    private int themeNumber;
    private PurchaseCost type;
    /// <summary>
    /// Set only by the ball OpenBuy; every refresh re-enables them, and they stay set after the
    /// purchase.
    /// </summary>
    private MeshRenderer bringBack;
    private GameObject bringBack2;
    private GameObject currentWindow;

    void OnEnable()
    {
        if (ThemeShop.gotoPromo)
        {

            NewWindow(shopWindows[4]);
        }
        else
        {
            NewWindow(shopWindows[nextWindow]);
        }
        errorWindow.SetActive(false);

        RefreshPurchases();

    }

    /// <summary>
    /// This re-shows the renderer and object kept by the ball OpenBuy, and the theme and trail
    /// buttons' markers. refreshNeeded is only ever set to true.
    /// </summary>
    private void RefreshPurchases()
    {
        if (bringBack != null)
        {
            bringBack.enabled = true;
        }
        if (bringBack2 != null)
        {
            bringBack2.SetActive(true);
        }


        InitItems(themes, ItemType.THEME);
        InitItems(trails, ItemType.TRAIL);

        refreshNeeded = true;

    }
		
    void ShowNoCash()
    {
        errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Not Enough Coins", "You don't have enough Coins for this transaction", gameObject);
        errorWindow.SetActive(true);

    }

    /// <summary>
    /// The index the save holds for the type is equipped, and with nothing saved, item 0 is. Other
    /// items count as owned if they were bought, are free, or their level is reached.
    /// </summary>
    private void InitItems (themeButton[] list, ItemType tag)
    {
        int equiptItem = MultiplayerManager.instance.save.GetCurrent(tag);

        for (int i = 0; i < list.Length; i++)
        {        
            // The equipped check compares the array position i with the saved index, while
            // ownership uses each button's GetNumber.
            if (i == equiptItem)
            {
                list[i].EquipTheme(true);
            }
            else if (MultiplayerManager.instance.save.GetOwned(list[i].GetNumber(), tag) || list[i].IsFree() || (list[i].GetPurchaseType() == PurchaseCost.XP && AchievementManager.Instance.Level >= list[i].GetLevelCost()))
            {
                list[i].EquipTheme(false);
            }
            else
            {
                list[i].ResetTheme();                
            }


        }
    }

    public void UnlockTheme (themeButton theme)
    {    
		
        // Returns while a purchase is pending, so the price and item fields stored by OpenBuy are
        // not replaced before YesBuy reads them.
        if (buyWindow.activeSelf)
        {
            return;
        }
		
        Debug.Log("Current Level: " + AchievementManager.Instance.Level);
        Debug.Log("Level Cost: " + theme.GetLevelCost());
        //if bought, free or level reached then equip
        if (MultiplayerManager.instance.save.GetOwned(theme.GetNumber(), ItemType.THEME) || theme.IsFree() || (theme.GetPurchaseType() == PurchaseCost.XP && AchievementManager.Instance.Level >= theme.GetLevelCost() ))
        {
            // The equipped theme is kept by the save, as YesBuy keeps a bought one.
            MultiplayerManager.instance.save.SetCurrent(ItemType.THEME, theme.GetNumber());
            RefreshPurchases();           
        }
        else if (theme.GetPurchaseType() != PurchaseCost.XP)
        {
            OpenBuy(theme);
        }
        else
        {
            errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Reward Unlock", "You'll need to play more matches or earn more awards to unlock this", gameObject);
            errorWindow.SetActive(true);
        }

        refreshNeeded = true;

    }

    public void OpenBuy(themeButton theme)
    {

        price = theme.itemPrice;
        levelCost = theme.LevelCost;
        saveTag = theme.saveTag;
        themeNumber = theme.themeNumber;
        type = theme.type;

        // The balance decides between the buy window and the not-enough-coins error here, and is
        // checked again in YesBuy.
        if (price <= Unibiller.GetCurrencyBalance("Coins") )
        {
            buyWindow.SetActive(true);
        }
        else
        {
            ShowNoCash();
        }
    }

    public void OpenBuy(BallData theme, MeshRenderer bring, GameObject bring2)
    {

        price = theme.coinPrice;
        levelCost = theme.levelCost;
        saveTag = theme.saveTag;
        themeNumber = theme.ballNumber;
        type = theme.type;
        bringBack = bring;
        bringBack2 = bring2;

        if (price <= Unibiller.GetCurrencyBalance("Coins"))
        {
            buyWindow.SetActive(true);
        }
        else
        {
            ShowNoCash();
        }
    }

    public void YesBuy (GameObject window)
    {
        //equip theme

        ItemType itemType;
        
        // Any tag other than Theme, Ball or ChatPacks is treated as a trail.
        if (saveTag == "Theme")
        {
            itemType = ItemType.THEME;
        }
        else if (saveTag == "Ball")
        {
            itemType = ItemType.BALL;
        }
        else if (saveTag == "ChatPacks")
        {
            itemType = ItemType.CHATPACK;
        }
        else
        {
            itemType = ItemType.TRAIL;
        }


        // Checked again because the balance may change between OpenBuy and the confirm. On a short
        // balance nothing is bought or closed, but the save is still written.
        if (price <= Unibiller.GetCurrencyBalance("Coins"))
        {
            AchievementManager.Instance.AwardAchievement("ball_1");
            Unibiller.DebitBalance("Coins", price);

            MultiplayerManager.instance.save.SetCurrent(itemType, themeNumber);
            MultiplayerManager.instance.save.SetOwned(themeNumber, itemType);
            
            

            RefreshPurchases();

            GameObject.Find("BlueBarThing 1").GetComponent<BlueBarThing>().OpenChangeName();

            window.SetActive(false);

            Analytics.gua.addEventCategory("In-game");
            // The screen name joins tag and number, for example Ball3.
            Analytics.gua.addScreenName(saveTag + themeNumber);
            Analytics.gua.addSessionControl(false);
            Analytics.gua.sendHit();
        }

        
        refreshNeeded = true;
		
		MultiplayerManager.instance.save.SaveToPrefs();
		
    }

    public void SwitchScreen(GameObject newScreen, GameObject oldScreen)
    {
        errorWindow.SetActive(false);
        if (newScreen)
        {
            newScreen.SetActive(true);
        }

        if (oldScreen)
        {
            oldScreen.SetActive(false);
        }

        // ErrorWindow and errorWindow are separate fields, and both are hidden here.
        ErrorWindow.SetActive(false);

        ShopSystem.nextWindow = 0;

        RefreshPurchases();

    }

    public void NewWindow(GameObject window)
    {
        errorWindow.SetActive(false);

        foreach (GameObject win in shopWindows)
        {
            // Windows are matched by name, so every window sharing the chosen name is shown.
            if (win.name == window.name)
            {
                win.SetActive(true);
            }
            else
            {
                win.SetActive(false);
            }
            ErrorWindow.SetActive(false);
            
        }

        RefreshPurchases();
        ShopSystem.nextWindow = 0;

    }

}
