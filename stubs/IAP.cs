// Stand-in for the in-app purchase plug-in: there is no store here, so every purchase answers unpaid at once and a restore finds nothing.
using System;
using UnityEngine;

public class IAP {

	public static void init (string key) {
	}

	public static void purchaseConsumableProduct (string productId, Action<bool, string> completionHandler) {
		Debug.Log("IAP: no store, " + productId + " not bought");
		completionHandler(false, productId);
	}

	public static void purchaseNonconsumableProduct (string productId, Action<bool, string> completionHandler) {
		Debug.Log("IAP: no store, " + productId + " not bought");
		completionHandler(false, productId);
	}

	public static void restoreCompletedTransactions (Action<string> completionHandler) {
	}
}
