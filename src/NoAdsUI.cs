/*
 * A no-ads purchase button. It hides itself when ads are already removed or the player is not
 * signed in. Any non-consumable purchase event sets the Advertise flag, saves, and hides the
 * button.
 */
using UnityEngine;

public class NoAdsUI : MonoBehaviour {
	private PurchaseManager purchaseManager;

	private void OnEnable() {
		// The null check makes the event subscription happen only on the first enable, so later
		// enables add no second handler.
		if(purchaseManager == null) {
			purchaseManager = FindObjectOfType<PurchaseManager>();
			PurchaseManager.OnPurchaseNonConsumable += PurchaseManager_OnPurchaseNonConsumable;
		}
		if(GameManager.singleton.playerStats.Advertise) gameObject.SetActive(false);
		if(!Social.localUser.authenticated) gameObject.SetActive(false);
	}
	
	private void PurchaseManager_OnPurchaseNonConsumable(UnityEngine.Purchasing.PurchaseEventArgs args) {
		GameManager.singleton.playerStats.Advertise = true;
		GameManager.singleton.SavePlayerStats();
		gameObject.SetActive(false);
	}

	public void BuyNoAds() {
		purchaseManager.BuyNonConsumable(0);
	}
}
