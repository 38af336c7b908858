/*
 * In-game counters: writes the current distance and card total to their texts, or resets the
 * distance to "0" while still showing the cards.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoUI : MonoBehaviour {
	private static readonly string nullNumber = "0";

	public Text distanceText;
	public Text cardsAmount;

	public void RefreshPlayerInfo(int distance, int _cardsAmount) {
		distanceText.text = distance.ToString();
		cardsAmount.text = _cardsAmount.ToString();
	}

	public void NullPlayerInfo(int _cardsAmount) {
		distanceText.text = nullNumber;
		cardsAmount.text = _cardsAmount.ToString();
	}
}
