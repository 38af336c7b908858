/*
 * The game-over panel. It shows the run's distance and cards, and shows its rewarded button only
 * while the device reports local-area or carrier-data reachability.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour {

	public GameObject newRecord;
	public Text distanceText;
	public Text cardsAmount;
	public Button startNewRound;
	public GameObject rewardedBtn;
	public Animator rewardedPanel;

	private void OnEnable() {
		// Hides the rewarded button whenever the panel opens without a network; ShowRewardedBtn
		// applies the same test before showing it.
		if(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork
		   && Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) rewardedBtn.SetActive(false);
	}

	public void ShowGameOverUI(int distance, int _cardsAmount) {
		distanceText.text = distance.ToString();
		cardsAmount.text = _cardsAmount.ToString();
		gameObject.SetActive(true);
	}

	public void HideGameOverUI() {
		gameObject.SetActive(false);
	}

	public void ShowRewardedBtn() {
		if(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork
		   && Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) return;
		rewardedBtn.SetActive(true);
	}

	public void HideRewardedBtn() {
		rewardedBtn.SetActive(false);
	}

	public void ShowRewardedPanel() {
		// Fires the "Popup" trigger on the rewarded panel's animator.
		rewardedPanel.SetTrigger("Popup");
	}
}
