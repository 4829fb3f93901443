/*
 * Sets up in-app billing through Unibiller and draws a test screen of products, purchases and a
 * status line. Start hooks three events and then initialises. When the biller is ready,
 * OnInitialised builds the product list and rebuilds past purchases from stored counts. Buy
 * buttons start purchases, success events add to the purchased list, and errors are joined into
 * the status text.
 */
using System.Collections.Generic;
using UnityEngine;

public class PRIVARAUnibillInit : MonoBehaviour 
{

    /// <summary>
    /// Both lists stay null until OnInitialised fills them.
    /// </summary>
    private List<PurchasableItem> purchasableItems;
    private List<PurchasableItem> purchasedItems;
    private string _result = string.Empty;

    // Use this for initialization
    public void Start() 
	{
        // The handlers go on before Initialise so they are in place for any event it raises.
        Unibiller.onBillerReady += OnInitialised;
        Unibiller.onPurchaseComplete += OnPurchased;
        Unibiller.onPurchaseFailed += OnPurchaseFailed;

        Unibiller.Initialise();
        DumpErrors();
	}

    private void DumpErrors()
    {
        _result = string.Empty;
        foreach(var error in Unibiller.Errors)
        {
            // Each error is appended after an ampersand, so the text starts with a separator: two
            // errors give " & e1 & e2".
            _result = string.Format("{0} & {1}", _result, error.ToString());
        }
    }

    private void OnPurchaseFailed(PurchasableItem item) 
    {
        Debug.Log(string.Format("Purchase of {0} failed.", item.name));
        DumpErrors();
    }

    /**
     * This method is triggered when the purchase was 'done' and adds the item to the purchased list.
     */
    private void OnPurchased(PurchasableItem item) 
    {
        purchasedItems.Add(item);
        Debug.Log("We've bought a " + item.name);
    }

    /**
     * This will be called once the Unibill setup has finished and will populate our
     * list of purchasable items. This list will get iterated to show the buttons
     * for our GUI.
     */
    private void OnInitialised(UnibillState result) 
    {
        DumpErrors();
        Unibiller.clearTransactions();
        Debug.Log("Initialized result = " + result.ToString());
        // Replaces the error text just built by DumpErrors with the init result.
        _result = result.ToString();
        purchasableItems = new List<PurchasableItem>(Unibiller.AllPurchasableItems);
        purchasedItems = new List<PurchasableItem>();
        foreach (PurchasableItem item in purchasableItems) {
            int purchasedItemCount = Unibiller.GetPurchaseCount(item);
            Debug.Log("No. times " + item.name + " was bought = " + purchasedItemCount);
            // The item is added once per recorded purchase, so a count of 3 adds it three times
            // and 0 adds nothing.
            for (int i = 0; i < purchasedItemCount; i++) {
                purchasedItems.Add(item);
            }
        }
    }
    
    void OnGUI() {
        GUILayout.BeginVertical(GUILayout.Width(400f));
        GUILayout.Label("Purchasable items:");
        foreach (PurchasableItem item in purchasableItems) {
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("{0}: {1} - price = {2}", item.name, item.description, item.localizedPriceString));
            if(GUILayout.Button("Buy")) {
                Unibiller.initiatePurchase(item);
            }
            GUILayout.EndHorizontal();
        }
        GUILayout.Space (10f);
        GUILayout.Label("Purchased items:");
        foreach (PurchasableItem item in purchasedItems) {
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("{0}: {1}", item.name, item.description));
            GUILayout.EndHorizontal();
        }
        GUILayout.Space(20);
        GUILayout.BeginHorizontal ();
        GUILayout.Label (string.Format ("Result: {0}", _result));
        GUILayout.EndHorizontal ();
        GUILayout.EndVertical ();

    }
}
