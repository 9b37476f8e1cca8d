/*
 * Holds one shop theme's bought and equipped state and shows one of two marker objects to match
 * it. EquipTheme always marks the theme bought, then shows either the equipped or the bought
 * marker, and BuyTheme goes through it with true. ResetTheme clears both flags and hides both
 * markers. The getters return the configured price, cost type, level cost and a save key.
 */
using UnityEngine;

public class themeButton : MonoBehaviour
{
    [SerializeField] public int themeNumber;
    [SerializeField] public string saveTag;
    [SerializeField] public bool isEquipped;
    [SerializeField] public bool isBought;
    [SerializeField] public GameObject bought;
    [SerializeField] public GameObject equipped;
    [SerializeField] public PurchaseCost type;
    [SerializeField] public int itemPrice;
    [SerializeField] public int LevelCost;
    
    
    /// <summary>
    /// Passing false leaves the theme bought but unequipped, so only the bought marker shows.
    /// </summary>
    public void EquipTheme( bool equiped )
    {
        isBought = true;
        if( equiped )
        {
            isEquipped = true;
            bought.SetActive(false);
            equipped.SetActive(true);
        }
        else
        {
            isEquipped = false;
            bought.SetActive(true);
            equipped.SetActive(false);
        }
        

    }

    public void BuyTheme()
    {
        isBought = true;
        EquipTheme( true );
    }

    public bool IsFree()
    {
        if( type == PurchaseCost.Free )
            return true;

        return false;
    }

    public int ItemPrice()
    {
        return itemPrice;
    }

    /// <summary>
    /// Unlike EquipTheme, both markers are hidden, so neither state is shown.
    /// </summary>
    public void ResetTheme()
    {
        isEquipped = false;
        isBought = false;
        bought.SetActive(false);
        equipped.SetActive(false);
    }

    public string GetSave()
    {
        // The key is the tag with the number appended as text.
        return saveTag + themeNumber;
    }

    public string GetTag()
    {
        return saveTag;
    }

    public int GetNumber()
    {
        return themeNumber;
    }

    public int GetLevelCost()
    {
        return LevelCost;
    }

    public PurchaseCost GetPurchaseType()
    {
        return type;
    }
}
