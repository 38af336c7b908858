/*
 * Shows localized phrases in a Text. On enable it switches the language manager to the settings
 * language, falling back to "en-US" if that throws. With no times it shows the first phrase at
 * once; otherwise it steps through the phrases, waiting time[i] after each, then clears the text
 * and disables itself. GetPhrase applies the same language switch and returns the first phrase's
 * translation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class Outputtext : MonoBehaviour {
	public string[] phrase;
	public float[] time;
	public Text show;
	private LanguageManager languageManager;

	private void OnEnable() {
		if(languageManager == null) {
			languageManager = LanguageManager.Instance;
		}
		try {
			languageManager.ChangeLanguage(SettingsManager.singleton.language);
		}
		catch {
			languageManager.ChangeLanguage("en-US");
		}

		if(time.Length==0) ShowInstantly();
		else StartCoroutine(Show());
	}

	private IEnumerator Show() {
		for(int i = 0; i < phrase.Length; i++) {
			if (this.enabled == false){
				break;
			}
			show.text = languageManager.GetTextValue(phrase[i]);
			// time is indexed by i, so it needs at least as many entries as phrase.
			if(time.Length != 0) yield return new WaitForSeconds(time[i]);
		}
		show.text = string.Empty;
		// Disabling the component ends the sequence; enabling it again restarts from the first
		// phrase.
		enabled = false;
		yield return null;
	}

	private void ShowInstantly() {
		show.text = languageManager.GetTextValue(phrase[0]);
	}

	public void Stop() {
		StopAllCoroutines();
	}

	// return translated text from localization file
	public string GetPhrase() {
		if(languageManager == null) {
			languageManager = LanguageManager.Instance;
		}
		try {
			languageManager.ChangeLanguage(SettingsManager.singleton.language);
		}
		catch {
			languageManager.ChangeLanguage("en-US");
		}
		return languageManager.GetTextValue(phrase[0]);
	}
}
