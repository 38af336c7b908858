/*
 * Lets the player pick between two language codes in a settings panel. OnEnable outlines the
 * button matching the saved "Lang" preference, button clicks store the choice in langBuffer and
 * swap the outlines, and ApplySettings writes the buffered code to SettingsManager and saves it.
 * Until ApplySettings runs, the stored language stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingsUI : MonoBehaviour
{

	private static readonly string engLang = "en-US";
	private static readonly string ruLang = "ru";

	public Button engButton,rusButton;

	/// <summary>
	/// Holds 0 for English and 1 for Russian. ApplySettings ignores any other value.
	/// </summary>
	private int langBuffer;

    private void OnEnable()
    {
		// Any stored value other than the English code, including a missing key, selects the
		// Russian button.
		if (PlayerPrefs.GetString("Lang") == engLang)
		{
		engButton.GetComponent<Outline>().enabled = true;
		langBuffer = 0;
		}else
		{
		rusButton.GetComponent<Outline>().enabled = true;
		langBuffer = 1;	
		}		
    
    }

    private void OnDisable()
    {
		// Both outlines are cleared here so that the next OnEnable starts with only one outline
		// on.
		engButton.GetComponent<Outline>().enabled = false;
		rusButton.GetComponent<Outline>().enabled = false;
    }

    public void SetLangBuffer(int value)
	{
		langBuffer = value;
		if (value == 0)
		{
			rusButton.GetComponent<Outline>().enabled = false;
			engButton.GetComponent<Outline>().enabled = true;
		}else
		{
			engButton.GetComponent<Outline>().enabled = false;
			rusButton.GetComponent<Outline>().enabled = true;
		}
	}

	public void OpenURL(string url)
	{
        Application.OpenURL(url);
	}

	public  void ApplySettings ()
    {
       if(langBuffer == 0){
		SettingsManager.singleton.language = engLang;
		SettingsManager.singleton.SaveOptions();
	   }
	   else if(langBuffer == 1)
       {
		SettingsManager.singleton.language = ruLang;
		SettingsManager.singleton.SaveOptions();
	   }		
	}
}
