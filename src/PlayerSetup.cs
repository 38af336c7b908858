/*
 * Spawns the chosen player model as a child, then has Player pick up its animator.
 */
using UnityEngine;

public class PlayerSetup : MonoBehaviour {
	public GameObject[] playerModels;

	public void SetPlayerModel(int index) {
		Instantiate(playerModels[index],transform);
		GetComponent<Player>().SetAnimator();
	}
}
