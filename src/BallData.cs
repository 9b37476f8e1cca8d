using UnityEngine;

[System.Serializable]
public class BallData
{ 
    public Material ballMaterial;
    public string saveTag;
    public int ballNumber;
    public bool isOwned;
    public bool isEquipped;

    /// <summary>
    /// Picks which price applies: coinPrice for Coins, levelCost for XP, and neither for Free.
    /// </summary>
    public PurchaseCost type;
    public int coinPrice;
    public int levelCost;
    public string itemName;
    public bool disabled;
    public string purchaseName = string.Empty;
}
