/*
 * Purchase handler: only the one listed SKU counts as valid, each finished purchase is completed
 * at once, and the Android public key is null.
 */
using UnityEngine;
using GoogleMobileAds.Api;
 
public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler {
	private readonly string[] validSkus = new string[] { "android.test.purchased" };

	public void OnInAppPurchaseFinished (IInAppPurchaseResult result) {
		result.FinishPurchase ();
	}

	public bool IsValidPurchase (string sku) {
		foreach (string validSku in validSkus) {
			if (sku == validSku) {
				return true;
			}
		}
		return false;
	}

	public string AndroidPublicKey { get { return null; } }
}
