/*
 * Connects the game to an Android in-app billing plugin and turns its callbacks into three static
 * events that other components, such as SaveManager, subscribe to. Start creates the plugin
 * objects from Resources, hooks the plugin's events and initialises billing. BuyAirport records
 * the chosen airport on the save manager before it requests the purchase, so a later success
 * unlocks that airport. RedeemCode raises the same purchase event without going through billing.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour {
  /// <summary>
  /// RedeemCode compares input to this value without regard to case; a match is reported as a
  /// successful shop response.
  /// </summary>
  public static string AIRPORT_CODE_COLOGNE = "terminal";

  public delegate void ShopEvent(bool success, string message);
  public static event ShopEvent OnShopResponse;

  public delegate void RestoreEvent(bool success, string message);
  public static event RestoreEvent OnRestoreResponse;

  public delegate void RefundEvent(string itemid);
  public static event RefundEvent OnRefund;

  private bool m_initialized = false;
  /// <summary>
  /// Changed only by the billing-supported callback; it stays false until that callback arrives.
  /// </summary>
  private bool m_canuseshop = false;

  // ====================================================================
  public enum ItemType {
    AIRPORT
  };

  // ====================================================================
  // Unity Methods
  // ====================================================================
  void Start () {
    // These are created before the plugin's events are hooked and init is called, so the plugin
    // objects exist when billing starts.
    Instantiate(Resources.Load("Prefabs/Plugins/IABAndroidEventListener"));
    Instantiate(Resources.Load("Prefabs/Plugins/IABAndroidManager"));

    IABAndroidManager.billingSupportedEvent += OnBillingSupported;
    IABAndroidManager.purchaseSucceededEvent += OnPurchaseSuccess;
    IABAndroidManager.purchaseFailedEvent += OnPurchaseFailed;
    IABAndroidManager.transactionsRestoredEvent += OnRestoreFinished;
    IABAndroidManager.transactionRestoreFailedEvent += OnRestoreFailed;
    IABAndroidManager.purchaseRefundedEvent += OnPurchaseRefunded;

    string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

    IABAndroid.init(base64EncodedPublicKey);

    // Set as soon as init is called; OnBillingSupported sets it again whether or not billing is
    // available.
    m_initialized = true;
  }
  // ====================================================================
  void Update () {
	}

  // ====================================================================
  // Code
  // ====================================================================
  public void RedeemCode(string code) {
    // Lower-casing lets input such as "TERMINAL" match, and a null code throws here. The checks
    // against null avoid an exception when nothing is subscribed.
    if(code.ToLower() == AIRPORT_CODE_COLOGNE) {
      if(OnShopResponse != null)
        OnShopResponse(true, string.Empty);
    }
    else {
      if(OnShopResponse != null)
        OnShopResponse(false, Localization.instance.Get("code_error"));
    }
  }

  // ====================================================================
  public void BuyAirport(int airportid) {
    // This must be set before the purchase starts, because a success is handled by SaveManager
    // unlocking CurrentAirport.
    GlobalManager.GetSavemanager.CurrentAirport = airportid;
    GlobalManager.GetMenu.SetBuyState();
    // The same product id is requested whatever airportid is passed.
    string purchaseid = "busybags_inapp_airport01";
    IABAndroid.purchaseProduct(purchaseid);
  }
  // ====================================================================
  public void Restore() {
    IABAndroid.restoreTransactions();
  }

  // ====================================================================
  // Events
  // ====================================================================
  void OnBillingSupported(bool avail) {
    if(avail) {
      m_initialized = true;
      m_canuseshop = true;
    }
    else {
      m_initialized = true;
      m_canuseshop = false;
    }
  }
  // ====================================================================
  void OnPurchaseSuccess(string itemid) {
    // The purchased item id is passed as the message; SaveManager's handler acts only on the
    // success flag.
    if(OnShopResponse != null)
      OnShopResponse(true, itemid);
  }
  // ====================================================================
  void OnPurchaseFailed(string itemid) {
    if(OnShopResponse != null)
      OnShopResponse(false, "Error");
  }
  // ====================================================================
  void OnRestoreFinished() {
    if(OnRestoreResponse != null)
      OnRestoreResponse(true, string.Empty);
  }
  // ====================================================================
  void OnRestoreFailed(string reason) {
    if(OnRestoreResponse != null)
      OnRestoreResponse(false, reason);
  }
  // ====================================================================
  void OnPurchaseRefunded(string itemid) {
    if(OnRefund != null)
      OnRefund(itemid);
  }

  // ====================================================================
  // Properties
  // ====================================================================
  public bool IsInitialized { get { return m_initialized; } }
}
