/*
 * The main menu screen. It shows the selected car's name and level, the card total and the best
 * distance from GameManager, shows the privacy panel once, and hides the leaderboard button when
 * the player is not signed in. The prize button adds 35 cards, saves, and starts GPManager's
 * coroutine that records a new session date. The first prize taken after the best distance passes
 * 200 also opens the rate panel a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class MainUI : MonoBehaviour {

	public Text cardsAmount;
	public Text carName;
	public Text carLevel;
	public ShopUI shopUI;
	public Slider levelSlider;
	public Text bestResult;
	public GameObject prizeBtn;
	public Text debugText;

	public GameObject ratePanel;
	public GameObject privacyPanel;

	public GameObject leaderboardBtn;

	public string ANDROID_RATE_URL = "http://play.google.com/store/apps/details?id=";
	StringBuilder bestResultText = new StringBuilder("m");
	private StringBuilder consText = new StringBuilder("k");

	private void Awake() {
		// Completes the store link by appending this app's identifier.
		ANDROID_RATE_URL += Application.identifier;
		if(Social.localUser.authenticated) Social.ReportScore(GameManager.singleton.playerStats.maxDistance,"YOUR_LEADERBOARD_ID", success => {});
	}

	private void OnEnable() {
		ShowPlayerData();
		if(!PlayerPrefs.HasKey("ShowPrivacyPolicy")) {
			// The key is written before the panel opens, so the privacy panel appears only while
			// PlayerPrefs has no record of an earlier showing.
			PlayerPrefs.SetInt("ShowPrivacyPolicy",1 );
			privacyPanel.SetActive(true);
		}
		if(!Social.localUser.authenticated) leaderboardBtn.SetActive(false);
	}

	public void ExitApp() {
		GPManager.singleton.LogoutGP();
	}

	public void ShowLeaderboardsUI() {
		GPManager.singleton.ShowLeaderboardsUI();
	}

	public void ShowPlayerData() {
		RefreshPlayerCards();
		carName.text = shopUI.consCars[ GameManager.singleton.playerData.currentCar ].objName;
		// The slider shows the current car's level, read from the cars array at index currentCar.
		levelSlider.value = GameManager.singleton.playerData.cars[ GameManager.singleton.playerData.currentCar ];
		bestResultText.Remove(0,bestResultText.Length);
		// For example, a best distance of 350 shows as "350m".
		bestResultText.Append(GameManager.singleton.playerStats.maxDistance);
		bestResultText.Append("m");
		bestResult.text = bestResultText.ToString();
		carLevel.text = GameManager.singleton.playerData.cars[ GameManager.singleton.playerData.currentCar ].ToString();
		shopUI.ReturnCurrentItems();
	}

	public void ShowPrizeBtn() {
		prizeBtn.SetActive(true);
	}

	public void ShowDebugText(string text) {
		debugText.text = text;
	}

	public void GetPrize() {
		//Если у игрока пробег больше 200м, то показать панель с просьбой оценить игру //
		if(!PlayerPrefs.HasKey("ShowRatePanel") && GameManager.singleton.playerStats.maxDistance > 200) {
			PlayerPrefs.SetInt("ShowRatePanel",1);
			// Uses Invoke with the method name as a string, so ShowRatePanel must keep that exact
			// name.
			Invoke("ShowRatePanel",1.0f);
		}

		prizeBtn.SetActive(false);
		GameManager.singleton.cardsAmount += 35;
		GameManager.singleton.SavePlayerStats();
		RefreshPlayerCards();
		StartCoroutine(GPManager.singleton.SetNewSessionDate());
	}

	private void ShowRatePanel() {
		ratePanel.SetActive(true);
	}

	public void RateTheGame() {
        Application.OpenURL(ANDROID_RATE_URL);
	}

	private void RefreshPlayerCards(){
		// Uses the same thousands abbreviation as the shop, so 1500 cards show as "1k".
		if(GameManager.singleton.cardsAmount >= 1000) {
			consText.Remove(0,consText.Length);
			consText.Append( (GameManager.singleton.cardsAmount/1000).ToString() );
			consText.Append("k");
			cardsAmount.text =  consText.ToString() ;
		}
		else cardsAmount.text = GameManager.singleton.cardsAmount.ToString();
	}
}
