// Stand-in for Prime31's IABAndroidManager: the billing plugin's static events.
using System;
using UnityEngine;

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> transactionRestoreFailedEvent;
#pragma warning disable CS0067 // never raised: nothing is paid, so nothing is restored or refunded
	public static event Action transactionsRestoredEvent;
	public static event Action<string> purchaseRefundedEvent;
#pragma warning restore CS0067

	/// <summary>
	/// The IABAndroid stub calls these at once, inside the request, whereas real billing answers
	/// later, after the store replies.
	/// </summary>
	internal static void RaiseBillingSupported(bool supported) { if (billingSupportedEvent != null) billingSupportedEvent(supported); }
	internal static void RaisePurchaseSucceeded(string productId) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId); }
	internal static void RaisePurchaseFailed(string productId) { if (purchaseFailedEvent != null) purchaseFailedEvent(productId); }
	internal static void RaiseTransactionRestoreFailed(string reason) { if (transactionRestoreFailedEvent != null) transactionRestoreFailedEvent(reason); }
}
