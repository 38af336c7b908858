/*
 * A loading screen that loads a scene by build index in the background and moves a slider with its
 * progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Preroll : MonoBehaviour {

	public Slider loadingProgress;
	private AsyncOperation loadingScene;

	public void ActivateLoadingScene(int index) {
		gameObject.SetActive(true);
		StartCoroutine(LoadSceneAsync(index));
	}

	private IEnumerator LoadSceneAsync(int index) {
		loadingScene = SceneManager.LoadSceneAsync(index);
		// While activation is held back, Unity holds progress at 0.9. Reaching that value sets the
		// slider full and allows the scene switch, after which isDone becomes true and the loop
		// ends.
		loadingScene.allowSceneActivation = false;

		while(!loadingScene.isDone) {
			loadingProgress.value =  loadingScene.progress;
			if(loadingScene.progress >= 0.9f) {
				loadingProgress.value = 1.0f;
				loadingScene.allowSceneActivation = true;
			}
			yield return null;
		}
	}
}
