/*
 * A shop screen for card packs. Arrow buttons step through the cons array and show the selected
 * pack's icon, card count and dollar price, and the buy button asks the purchase manager for the
 * pack at that position. When a purchase event arrives, its product id is matched against the
 * manager's first three product ids. The matching pack's cards are then added to the player's
 * total and saved, and the total is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class ConsumableShop : MonoBehaviour {
	public Consumable[] cons;
	public Text cardsAmount;
	public RawImage currentIcon;
	public Text currentCardsGiven; // сколько карточек дает покупка
	public Text currentCost;
	private StringBuilder costString = new StringBuilder("$ ");
	private int index;
	private int currentId;
	private PurchaseManager purchaseManager;
	private StringBuilder consText = new StringBuilder("k");

	private void Awake() {
		purchaseManager = FindObjectOfType<PurchaseManager>();
		// Subscribes to a static event; OnDestroy unsubscribes, so a shop of an earlier menu visit
		// credits nothing.
		PurchaseManager.OnPurchaseConsumable += PurchaseManager_OnPurchaseConsumable;
	}

	private void OnDestroy() {
		PurchaseManager.OnPurchaseConsumable -= PurchaseManager_OnPurchaseConsumable;
	}
	
	private void PurchaseManager_OnPurchaseConsumable(UnityEngine.Purchasing.PurchaseEventArgs args) {
		// Matches by position: C_PRODUCTS[i] pays out cons[i].cardsAmount. An id that matches none
		// of the first three adds nothing, but the display still refreshes.
		if(args.purchasedProduct.definition.id == purchaseManager.C_PRODUCTS[0]) {
			GameManager.singleton.cardsAmount += cons[0].cardsAmount;
			GameManager.singleton.SavePlayerStats();
		}
		else if(args.purchasedProduct.definition.id == purchaseManager.C_PRODUCTS[1]) {
			GameManager.singleton.cardsAmount += cons[1].cardsAmount;
			GameManager.singleton.SavePlayerStats();
		}
		else if(args.purchasedProduct.definition.id == purchaseManager.C_PRODUCTS[2]) {
			GameManager.singleton.cardsAmount += cons[2].cardsAmount;
			GameManager.singleton.SavePlayerStats();
		}
		ShowCardsAmount();
	}

	private void OnEnable() {
		index = 0;
		SetConsumable(index);
		ShowCardsAmount();
	}


	public void SetNextConsumable() {
		if(index < cons.Length-1){
			++index;
			SetConsumable(index);
		}
	}

	public void SetPreviousConsumable() {
		if(index >= 1) {
			--index;
			SetConsumable(index);
		}
	}

	private void SetConsumable(int i) {
		currentId = cons[i].id;
		currentIcon.texture = cons[i].icon;
		currentCardsGiven.text = cons[i].cardsAmount.ToString();
		// Trims back to the two-character "$ " prefix before appending, so a cost of 0.99 gives "$
		// 0.99".
		if(costString.Length>2)costString.Remove(2,costString.Length-2);
		costString.Append(cons[i].cost.ToString());
		currentCost.text = costString.ToString();
	}

	public void PurchaseItem() {
		// Passes the position in the list, not the pack's id field.
		purchaseManager.BuyConsumable(index);
	}

	private void ShowCardsAmount() {
		// Totals of 1000 or more are shown in whole thousands using integer division, so 2500
		// shows as "2k".
		if(GameManager.singleton.cardsAmount >= 1000) {
			consText.Remove(0,consText.Length);
			consText.Append( (GameManager.singleton.cardsAmount/1000).ToString() );
			consText.Append("k");
			cardsAmount.text =  consText.ToString();
		}
		else cardsAmount.text = GameManager.singleton.cardsAmount.ToString();
	}
}
