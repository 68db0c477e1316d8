/*
 * Sells heart and banana packs over two billing paths: OpenIAB on Android and KTInApp on iPhone,
 * while any other platform grants the pack at once. On Android, a store purchase is consumed first
 * and consumePurchaseSucceededEvent grants the reward. When billing is reported supported, the
 * inventory is queried and any pack still owned is consumed and rewarded the same way. On iPhone,
 * SetupAppleInApps registers the products and PurchaseSuccessful grants the reward directly.
 * RewardInApp maps a product id to an amount, and AddHearts or AddBananas saves it through
 * Controller and refreshes the GameController label.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InAppManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. SharedManager returns it, and it stays null until then.
    /// </summary>
    private static InAppManager sharedInstance = null;

    /// <summary>
    /// Product ids set in the Inspector. Each key drives the store call, the iOS registration and
    /// the RewardInApp lookup, so its pack amount must agree across all three.
    /// </summary>
    public string hearts1Key;
    public string hearts2Key;
    public string hearts3Key;
    public string hearts4Key;
    public string bananas1Key;
    public string bananas2Key;
    public string bananas3Key;
    public string bananas4Key;

    void Awake ()
    {
        if (sharedInstance == null)
        {
            sharedInstance = this;
        }

        // Inventory is not checked on init and purchase verification is skipped. The timeouts are
        // in milliseconds, 20 s and 10 s.
        OnePF.Options opt = new OnePF.Options ();
        opt.checkInventoryTimeoutMs = 20000;
        opt.discoveryTimeoutMs = 10000;
        opt.checkInventory = false;
        opt.verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP;
        opt.storeKeys.Add (OnePF.OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY"); 
        
        OnePF.OpenIAB.init (opt);
        
    }
	
	void Start ()
    {
        // Keeps this object and its event subscriptions alive across scene loads.
        DontDestroyOnLoad (gameObject);
	}

    void OnDestroy ()
    {
        // Stops pending invokes and coroutines, including a SetupAppleInApps still waiting, before
        // clearing the shared instance.
        CancelInvoke ();
        StopAllCoroutines ();

        if (sharedInstance != null)
        {
            Destroy (sharedInstance);
            sharedInstance = null;
        }
    }

    public static InAppManager SharedManager ()
    {
        return sharedInstance;
    }

    void OnEnable ()
    {
        // Handlers are attached on every enable and removed in OnDisable, so the subscriptions
        // stay paired.
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        // Each enable restarts the iOS setup coroutine, which attaches the KTInApp handlers that
        // OnDisable removes.
        StartCoroutine ("SetupAppleInApps");
    }
    void OnDisable ()
    {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        
        KTInApp.SharedController ().KTPurchaseSuccessful -= PurchaseSuccessful;
        KTInApp.SharedController ().KTPurchaseFailed -= PurchaseFailed;
    }

    /// <summary>
    /// Registers all eight product ids with KTInApp after a 0.2 s wait. Ids and display names are
    /// matched by array index, so hearts1Key pairs with "4 Hearts Pack".
    /// </summary>
    IEnumerator SetupAppleInApps ()
    {
        yield return new WaitForSeconds (0.2f);

        string[] inappIds = { hearts1Key, hearts2Key, hearts3Key, hearts4Key, 
                              bananas1Key, bananas2Key, bananas3Key, bananas4Key };
        string[] inappNames = { "4 Hearts Pack" , "10 Hearts Pack", "100 Hearts Pack", "500 Hearts Pack",
                                "10 Bananas Pack", "30 Bananas Pack", "100 Bananas Pack", "500 Bananas Pack" };

        KTInApp.SharedController ().InitializeInApps (inappIds, inappNames, false, false);

        // The handlers are attached only after the wait, so a KTInApp event raised before then
        // reaches no handler here.
        KTInApp.SharedController ().KTPurchaseSuccessful += PurchaseSuccessful;
        KTInApp.SharedController ().KTPurchaseFailed += PurchaseFailed;

    }
    
    /// <summary>
    /// On iOS the reward comes straight from the success callback, with no consume step as on
    /// Android.
    /// </summary>
    void PurchaseSuccessful (string productId)
    {   
        print ("purchase success of " + productId);

        RewardInApp (productId);
    }
    
    void PurchaseFailed (string error)
    {
        print ("purchase failed with error " + error);
    }
    
    // ----------------------------------------
    // Billing Events
    
    private void billingSupportedEvent ()
    {
        // Once billing is confirmed, the inventory of all eight products is queried so that owned
        // packs can be flushed in queryInventorySucceededEvent.
        Debug.Log ("billingSupportedEvent");
        OnePF.OpenIAB.queryInventory (new string[]{ hearts1Key, hearts2Key, hearts3Key, hearts4Key, 
                                                    bananas1Key, bananas2Key, bananas3Key, bananas4Key});
    }

    private void billingNotSupportedEvent (string error)
    {
        Debug.Log ("billingNotSupportedEvent: " + error);
    }

    /// <summary>
    /// Any pack still owned, for example one bought but never consumed, is consumed here. Its
    /// consume success handler then grants the reward, so leftovers pay out once billing is next
    /// reported supported.
    /// </summary>
    private void queryInventorySucceededEvent (OnePF.Inventory inventory)
    {
        Debug.Log ("billingqueryInventorySucceededEvent: " + inventory + " hasPurchase= " + inventory.HasPurchase (hearts1Key));
        
        // flush consumables
        if (inventory.HasPurchase (hearts1Key)) { 
            ConsumeInApp (hearts1Key, inventory);
        }

        if (inventory.HasPurchase (hearts2Key)) { 
            ConsumeInApp (hearts2Key, inventory);
        }

        if (inventory.HasPurchase (hearts3Key)) { 
            ConsumeInApp (hearts3Key, inventory);
        }

        if (inventory.HasPurchase (hearts4Key)) { 
            ConsumeInApp (hearts4Key, inventory);
        }

        if (inventory.HasPurchase (bananas1Key)) { 
            ConsumeInApp (bananas1Key, inventory);
        }

        if (inventory.HasPurchase (bananas2Key)) { 
            ConsumeInApp (bananas2Key, inventory);
        }

        if (inventory.HasPurchase (bananas3Key)) { 
            ConsumeInApp (bananas3Key, inventory);
        }

        if (inventory.HasPurchase (bananas4Key)) { 
            ConsumeInApp (bananas4Key, inventory);
        }
    }

    private void queryInventoryFailedEvent (string error)
    {
        Debug.Log ("billingqueryInventoryFailedEvent: " + error);
    }

    private void purchaseSucceededEvent (OnePF.Purchase purchase)
    {
        Debug.Log ("billingpurchaseSucceededEvent: " + purchase);
        print ("billing consume it purchase= " + purchase + " sku= " + purchase.Sku);
        // The reward is not given here. The purchase is consumed first and
        // consumePurchaseSucceededEvent grants it, so a failed consume leaves the item owned until
        // a later inventory query consumes and rewards it.
        OnePF.OpenIAB.consumeProduct (purchase);
    }

    private void purchaseFailedEvent (int errorCode, string errorMessage)
    {
        Debug.Log ("billingpurchaseFailedEvent: " + errorMessage);
    }

    private void consumePurchaseSucceededEvent (OnePF.Purchase purchase)
    {
        Debug.Log ("billingconsumePurchaseSucceededEvent: " + purchase);

        
        // Shared end point on Android for both fresh purchases and flushed leftovers.
        RewardInApp (purchase.Sku);
    }

    private void consumePurchaseFailedEvent (string error)
    {
        Debug.Log ("billingconsumePurchaseFailedEvent: " + error);
    }

    void ConsumeInApp (string sku, OnePF.Inventory inventory)
    {
        // Does nothing if the inventory does not hold the sku.
        if (inventory.HasPurchase (sku)) 
        {
            OnePF.OpenIAB.consumeProduct (inventory.GetPurchase (sku));
        }
    }

    /// <summary>
    /// Maps a product id to its pack amount. The first matching key wins, an unknown id grants
    /// nothing, and a null sku throws on Equals.
    /// </summary>
    void RewardInApp (string sku)
    {
        if (sku.Equals (hearts1Key))
        {
            AddHearts (4);
        }
        else if (sku.Equals (hearts2Key))
        {
            AddHearts (10);
        }
        else if (sku.Equals (hearts3Key))
        {
            AddHearts (100);
        }
        else if (sku.Equals (hearts4Key))
        {
            AddHearts (500);
        }
        else if (sku.Equals (bananas1Key))
        {
            AddBananas (10);
        }
        else if (sku.Equals (bananas2Key))
        {
            AddBananas (30);
        }
        else if (sku.Equals (bananas3Key))
        {
            AddBananas (100);
        }
        else if (sku.Equals (bananas4Key))
        {
            AddBananas (500);
        }
    }

    /// <summary>
    /// Reads the stored count, adds val, saves it through Controller and refreshes the heart label,
    /// so GameController.SharedController must be available. It is public so other code can grant
    /// hearts, and a negative val lowers the count with no floor.
    /// </summary>
    public void AddHearts (int val)
    {
        int hearts = Controller.GetHearts ();
        hearts += val;

        Controller.SetHearts (hearts);
        GameController.SharedController ().heartsLabel.text = hearts.ToString ();

    }

    /// <summary>
    /// Same read-add-save-refresh steps as AddHearts, using the banana count and label.
    /// </summary>
    void AddBananas (int val)
    {
        int bananas = Controller.GetBananas ();
        bananas += val;
        
        Controller.SetBananas (bananas);
        GameController.SharedController ().bananaLabel.text = bananas.ToString ();

    }

    /// <summary>
    /// Android goes through OpenIAB and iPhone through KTInApp, and both reward later through their
    /// callbacks. Any other platform, such as the editor, grants the 4 hearts at once, matching the
    /// RewardInApp amount for hearts1Key.
    /// </summary>
    public void PurchaseHearts1 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (hearts1Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (hearts1Key, null);
        }
        else
        {
            AddHearts (4);
        }
    }

    /// <summary>
    /// Same dispatch as PurchaseHearts1 for the 10-heart pack.
    /// </summary>
    public void PurchaseHearts2 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (hearts2Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (hearts2Key, null);
        }
        else
        {
            AddHearts (10);
        }
    }

    /// <summary>
    /// Same dispatch for the 100-heart pack.
    /// </summary>
    public void PurchaseHearts3 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (hearts3Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (hearts3Key, null);
        }
        else
        {
            AddHearts (100);
        }
    }

    /// <summary>
    /// Same dispatch for the 500-heart pack.
    /// </summary>
    public void PurchaseHearts4 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (hearts4Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (hearts4Key, null);
        }
        else
        {
            AddHearts (500);
        }
    }

    /// <summary>
    /// Same dispatch for bananas; off-device it grants 10 at once, matching RewardInApp for
    /// bananas1Key.
    /// </summary>
    public void PurchaseBananas1 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (bananas1Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (bananas1Key, null);
        }
        else
        {
            AddBananas (10);
        }
    }

    /// <summary>
    /// Same dispatch for the 30-banana pack.
    /// </summary>
    public void PurchaseBananas2 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (bananas2Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (bananas2Key, null);
        }
        else
        {
            AddBananas (30);
        }
    }

    /// <summary>
    /// Same dispatch for the 100-banana pack.
    /// </summary>
    public void PurchaseBananas3 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (bananas3Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (bananas3Key, null);
        }
        else
        {
            AddBananas (100);
        }
    }

    /// <summary>
    /// Same dispatch for the 500-banana pack. The direct grant here must stay equal to the
    /// bananas4Key amount in RewardInApp.
    /// </summary>
    public void PurchaseBananas4 ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OnePF.OpenIAB.purchaseProduct (bananas4Key, string.Empty);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            KTInApp.SharedController ().Purchase (bananas4Key, null);
        }
        else
        {
            AddBananas (500);
        }
    }
}
