/*
 * Switches a shop button between buy, upgrade and two message states. Both messages reuse one
 * StringBuilder and clear its starting text on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class PurchaseButtonUI : MonoBehaviour {
	public GameObject arrowTop;
	public GameObject coinImg;
	public Text errorText;
	public Outputtext errorOutputtext;
	private StringBuilder errorString = new StringBuilder("GARAGE 1");
	private static readonly string space = " ";
	private static readonly string metres = "m";
	private static readonly string multiplier = "x";
	private char starChar = '★';

	public void SetBuyItem() {
		arrowTop.SetActive(false);
		coinImg.SetActive(true);
	}

	public void SetUpgItem() {
		arrowTop.SetActive(true);
		coinImg.SetActive(true);
	}

	public void SetErrorMessage() {
		arrowTop.SetActive(false);
		coinImg.SetActive(false);
		errorString.Remove(0,errorString.Length);
		// The message starts with errorOutputtext's first localized phrase, followed by a space
		// and the stars.
		errorString.Append(errorOutputtext.GetPhrase());
		errorString.Append(space);
		// The star count is currentGarage plus two, so garage 0 appends two stars.
		for(int a=0; a<GameManager.singleton.playerData.currentGarage+2; a++) errorString.Append(starChar.ToString());
		errorText.text = errorString.ToString();
	}

	public void SetAchievmentCarMsg(int cost) {
		arrowTop.SetActive(false);
		coinImg.SetActive(false);
		// The sign is flipped before display, so a cost of -500 shows as "500m".
		cost = -cost;
		errorString.Remove(0,errorString.Length);
		errorString.Append(cost);
		errorString.Append(metres);
		errorText.text = errorString.ToString();
	}
}
