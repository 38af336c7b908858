/*
 * Locks or unlocks the second and third map buttons from currentGarage each time the panel opens.
 * A value of 0 locks both, 1 opens the second, and 2 opens both. Any other value leaves the
 * buttons as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPanelUI : MonoBehaviour {
	public Button secondMap;
	public Button thirdMap;
	public GameObject secondLocker;
	public GameObject thirdLocker;

	private void OnEnable() {
		if(GameManager.singleton.playerData.currentGarage == 0) {
			secondMap.interactable = false;
			thirdMap.interactable = false;
			secondLocker.SetActive(true);
			thirdLocker.SetActive(true);
		}
		else if(GameManager.singleton.playerData.currentGarage == 1) {
			secondLocker.SetActive(false);
			thirdLocker.SetActive(true);
			secondMap.interactable = true;
			thirdMap.interactable = false;
		}
		else if(GameManager.singleton.playerData.currentGarage == 2) {
			secondLocker.SetActive(false);
			thirdLocker.SetActive(false);
			secondMap.interactable = true;
			thirdMap.interactable = true;
		}
	}
}
