// Stand-in for Unibill: every purchase answers unpaid; the virtual currency is real.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The store is never reached: a purchase fails on the next frame and a restore brings nothing
/// back. Only CompletePurchase, called by a test, counts a purchase. The "Coins" balance is kept
/// in PlayerPrefs and credited and debited for real.
/// </summary>
public static class Unibiller
{
    private const string BillingUnavailable = "Billing is not available on this device.";

    private const string CoinsCurrency = "Coins";
    private const string BalanceKey = "Unibill.Balance.";

    private static readonly PurchasableItem[] catalogue = new PurchasableItem[]
    {
        new PurchasableItem("com.torvato.multiplayerminigolfnoadverts", "Remove Adverts", "$0.99"),
        new PurchasableItem("com.fog.golfseasonal", "Halloween Theme", "$0.99"),
    };

    private static bool initialised;
    private static Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

    public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<bool> onTransactionsRestored;

    static Unibiller()
    {
        Host.Reset += Clear;
    }

    private static void Clear()
    {
        initialised = false;
        purchaseCounts.Clear();
        onPurchaseCompleteEvent = null;
        onPurchaseFailed = null;
        onTransactionsRestored = null;
    }

    /// <summary>
    /// The catalogue is fixed, so the game's null is all this takes.
    /// </summary>
    public static void Initialise(object runtimeProducts)
    {
        initialised = true;
    }

    public static bool Initialised
    {
        get { return initialised; }
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        foreach (PurchasableItem item in catalogue)
        {
            if (item.Id == id)
            {
                return item;
            }
        }
        Debug.LogError("Unibill: unknown item id " + id);
        return null;
    }

    public static int GetPurchaseCount(string id)
    {
        int count;
        purchaseCounts.TryGetValue(id, out count);
        return count;
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return GetPurchaseCount(item.Id);
    }

    public static void initiatePurchase(string id, string developerPayload)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        Host.Post(delegate
        {
            if (onPurchaseFailed != null)
            {
                onPurchaseFailed(new Unibill.PurchaseFailedEvent(item, BillingUnavailable));
            }
        });
    }

    public static void restoreTransactions()
    {
        Host.Post(delegate
        {
            if (onTransactionsRestored != null)
            {
                onTransactionsRestored(true);
            }
        });
    }

    public static decimal GetCurrencyBalance(string currencyId)
    {
        if (!IsCurrency(currencyId))
        {
            return 0;
        }
        string key = BalanceKey + currencyId;
        if (!PlayerPrefs.HasKey(key))
        {
            return 0;
        }
        decimal balance;
        decimal.TryParse(PlayerPrefs.GetString(key), NumberStyles.Number, CultureInfo.InvariantCulture, out balance);
        return balance;
    }

    public static void CreditBalance(string currencyId, decimal amount)
    {
        if (IsCurrency(currencyId))
        {
            SetBalance(currencyId, GetCurrencyBalance(currencyId) + amount);
        }
    }

    /// <summary>
    /// Refuses, leaving the balance as it is, when the balance is short of the amount.
    /// </summary>
    public static bool DebitBalance(string currencyId, decimal amount)
    {
        if (!IsCurrency(currencyId))
        {
            return false;
        }
        decimal balance = GetCurrencyBalance(currencyId);
        if (balance < amount)
        {
            return false;
        }
        SetBalance(currencyId, balance - amount);
        return true;
    }

    /// <summary>
    /// Test entry point: the store reports a paid purchase of the item. It is counted and
    /// onPurchaseCompleteEvent is raised at once.
    /// </summary>
    public static void CompletePurchase(string id)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        if (item == null)
        {
            throw new ArgumentException("Not in the catalogue: " + id);
        }
        int count = GetPurchaseCount(id) + 1;
        purchaseCounts[id] = count;
        if (onPurchaseCompleteEvent != null)
        {
            onPurchaseCompleteEvent(new Unibill.PurchaseEvent(item, "receipt-" + id + "-" + count));
        }
    }

    private static bool IsCurrency(string currencyId)
    {
        if (currencyId == CoinsCurrency)
        {
            return true;
        }
        Debug.LogError("Unibill: unknown currency " + currencyId);
        return false;
    }

    private static void SetBalance(string currencyId, decimal balance)
    {
        PlayerPrefs.SetString(BalanceKey + currencyId, balance.ToString(CultureInfo.InvariantCulture));
    }
}
