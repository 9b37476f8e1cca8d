/*
 * Lets the player page through a looping list of BallData entries shown on one MeshRenderer, with
 * labels for the item's name, its price or state, and the action button. Each list index is also
 * the index the save uses for ownership and the equipped item within one category. OnEnable picks
 * that category from an entry's saveTag and then moves to the equipped index. BuyItem either
 * equips the item at once or passes it to ShopSystem.OpenBuy and hides the model. Every path ends
 * in UpdateDisplay, which also runs each frame.
 */
using UnityEngine;

public class BallShop : MonoBehaviour
{

    [SerializeField]
    BallData[] _ballData;

    [SerializeField]
    MeshRenderer _ballShop;

    [SerializeField]
    UILabel _price;

    [SerializeField]
    UILabel _buttonText;

    [SerializeField]
    UILabel _buttonName;

    /// <summary>
    /// Category passed to every save call; it is set once per enable from a single entry's saveTag,
    /// so the whole array is treated as that one category.
    /// </summary>
    ItemType it;

    [SerializeField]
    ShopSystem shop;

    int _itemIterator = 0;

    void OnEnable()
    {

        // Matching is exact and case-sensitive; any other tag, including null or empty, falls
        // through to TRAIL.
        if (_ballData[_itemIterator].saveTag == "Theme")
        {
            it = ItemType.THEME;
        }
        else if (_ballData[_itemIterator].saveTag == "Ball")
        {
            it = ItemType.BALL;
        }
        else if (_ballData[_itemIterator].saveTag == "ChatPacks")
        {
            it = ItemType.CHATPACK;
        }
        else
        {
            it = ItemType.TRAIL;
        }

        // Moves to the equipped index saved for this category, so the list opens on the equipped
        // item.
        _itemIterator = MultiplayerManager.instance.save.GetCurrent(it);

        UpdateDisplay();
        _ballShop.enabled = true;
    }


    void WakeBall()
    {
        _ballShop.enabled = true;
    }

    public void Next()
    {
        _itemIterator++;
        // With 4 entries, index 3 steps to 4, which is above 3, so it wraps to 0; Previous wraps 0
        // back to 3 the same way.
        if (_itemIterator > _ballData.Length - 1)
        {
            _itemIterator = 0;
        }
        UpdateDisplay();

    }
    public void Previous()
    {
        _itemIterator--;
        if (_itemIterator < 0)
        {
            _itemIterator = _ballData.Length - 1;
        }

        UpdateDisplay();
    }

    

    public void BuyItem()
    {
        Debug.Log("Buying Item");
        // Free items and owned items are equipped directly; only paid, unowned items go to the
        // shop.
        if (_ballData[_itemIterator].type == PurchaseCost.Free || MultiplayerManager.instance.save.GetOwned(_itemIterator, it))
        {
            Debug.Log("Equipping item");
            MultiplayerManager.instance.save.SetCurrent(it, _itemIterator);
        }
        else 
        {
            shop.OpenBuy(_ballData[_itemIterator], _ballShop, null);
            // Hides the ball model while the buy dialog is open; WakeBall shows it again.
            _ballShop.enabled = false;
        }
        UpdateDisplay();
        // Saves on both branches, whether the item was equipped or the buy dialog was opened.
        MultiplayerManager.instance.save.SaveToPrefs();
    }

    void UpdateDisplay()
    {
        _ballShop.material = _ballData[_itemIterator].ballMaterial;
        _buttonName.text = _ballData[_itemIterator].itemName;
        _buttonText.text = "EQUIP";

        // The order of checks sets priority: an equipped paid item shows "Equipped", not "Owned"
        // or its price. If no branch matches, the price label keeps its earlier text.
        if (MultiplayerManager.instance.save.GetCurrent(it) == _itemIterator)
        {
            _price.text = "Equipped";
        }
        else if (_ballData[_itemIterator].type == PurchaseCost.Free)
        {
            _price.text = "Free";
        }
        else if (MultiplayerManager.instance.save.GetOwned(_itemIterator, it))
        {

            _price.text = "Owned";
        }
        
        else if (_ballData[_itemIterator].type == PurchaseCost.Coins)
        {
            _price.text = "Price: " + _ballData[_itemIterator].coinPrice;
            _buttonText.text = "BUY";
        }
        else if (_ballData[_itemIterator].type == PurchaseCost.XP)
        {
            _price.text = "Level: " + _ballData[_itemIterator].levelCost;
            _buttonText.text = "BUY";

        }
        
    }

    void Update()
    {
        // The display is rebuilt each frame, so ownership or equip changes made elsewhere appear
        // without an explicit call.
        UpdateDisplay();
    }
}
public enum ItemType
{
    BALL,
    THEME,
    CHATPACK,
    TRAIL
};
