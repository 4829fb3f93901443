// Plain stand-in for the Unibill billing library: it reads its items from Resources/UnibillInventory
// and buys through the store stand-in (GooglePlayBillingService), which answers every purchase
// unpaid. The purchases the store reports are counted in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Unibill.Impl;
using UnityEngine;

public static class Unibiller
{
    private const string INVENTORY = "UnibillInventory";
    private const string PURCHASE_COUNT_KEY = "Unibill.PurchaseCount.";

    private static readonly List<string> _errors = new List<string>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseFailed;

    public static BillerState State { get; private set; }

    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    public static IEnumerable<string> Errors
    {
        get { return _errors; }
    }

    /// <summary>The store that purchases go to; a test may tell it that a purchase was paid.</summary>
    public static GooglePlayBillingService BillingService { get; private set; }

    public static void Initialise()
    {
        State = BillerState.INITIALISING;
        _errors.Clear();
        var inventory = Resources.Load(INVENTORY) as TextAsset;
        AllPurchasableItems = inventory == null ? new PurchasableItem[0] : JsonConvert.DeserializeObject<PurchasableItem[]>(inventory.text);
        if (AllPurchasableItems.Length == 0)
        {
            _errors.Add("No purchasable items in Resources/" + INVENTORY);
        }

        BillingService = new GooglePlayBillingService();
        BillingService.initialise(new Biller());
    }

    public static void initiatePurchase(PurchasableItem item)
    {
        if (State == BillerState.INITIALISED)
        {
            BillingService.purchase(item.Id);
        }
        else if (onPurchaseFailed != null)
        {
            onPurchaseFailed(item);
        }
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return PlayerPrefs.GetInt(PURCHASE_COUNT_KEY + item.Id);
    }

    /// <summary>Forgets every purchase counted so far.</summary>
    public static void clearTransactions()
    {
        foreach (var item in AllPurchasableItems)
        {
            PlayerPrefs.DeleteKey(PURCHASE_COUNT_KEY + item.Id);
        }
    }

    private class Biller : IBillingServiceCallback
    {
        public void onSetupComplete(bool available)
        {
            bool ready = available && AllPurchasableItems.Length > 0;
            State = ready ? BillerState.INITIALISED : BillerState.INITIALISED_WITH_CRITICAL_ERROR;
            if (onBillerReady != null)
            {
                onBillerReady(ready ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
            }
        }

        public void onPurchaseSucceeded(string id)
        {
            var item = AllPurchasableItems.First(i => i.Id == id);
            PlayerPrefs.SetInt(PURCHASE_COUNT_KEY + id, GetPurchaseCount(item) + 1);
            if (onPurchaseComplete != null)
            {
                onPurchaseComplete(item);
            }
        }

        public void onPurchaseFailed(string id)
        {
            if (Unibiller.onPurchaseFailed != null)
            {
                Unibiller.onPurchaseFailed(AllPurchasableItems.First(i => i.Id == id));
            }
        }
    }
}
