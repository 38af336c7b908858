/*
 * Holds scene references to the game's UI panels so other code can reach them through one
 * component, and plays the coin animation through its "Popup" trigger.
 */
using UnityEngine;

public class Canvases : MonoBehaviour {
	private static readonly int animCoin = Animator.StringToHash("Popup");
	public GameObject inputCanvas;
	public GameOverUI gameOverUI;
	public PlayerInfoUI playerInfoUI;
	public Preroll preroll;
	public GameObject tutorialPanel;
	public TimeManagerUI timeManagerUI;
	public Animator coinAnim;
	public MainUI mainUI;

	public void ShowCoinEffect() {
		coinAnim.SetTrigger(animCoin);
	}
}
