/*
 * Sets the settings language on Awake: a saved Lang preference wins; otherwise a Russian system
 * language gives ru and any other gives en-US.
 */
using UnityEngine;

public class LangHelper : MonoBehaviour
{
    void Awake()
    {
        if(PlayerPrefs.HasKey("Lang"))
        {
            SettingsManager.singleton.language = PlayerPrefs.GetString("Lang");
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                SettingsManager.singleton.language = "ru";
            }
            else
            {
                SettingsManager.singleton.language = "en-US";
            }
        }
    }
}
