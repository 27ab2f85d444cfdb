// Stand-in for Prime31's Android in-app billing plugin (not rebuilt): billing exists, nothing is paid.
// It answers at once through IABAndroidManager's events.
public class IABAndroid
{
	// Host hook: only a test sets it; purchases then answer paid.
	public static bool AnswerPaid;

	public static void init(string publicKey) { IABAndroidManager.RaiseBillingSupported(true); }

	public static void purchaseProduct(string productId)
	{
		if (AnswerPaid) IABAndroidManager.RaisePurchaseSucceeded(productId);
		else IABAndroidManager.RaisePurchaseFailed(productId);
	}

	public static void restoreTransactions() { IABAndroidManager.RaiseTransactionRestoreFailed("no purchases to restore"); }
}
