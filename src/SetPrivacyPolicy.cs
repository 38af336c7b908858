/*
 * Saves the chosen policy value, then starts ads setup and settings startup, in that order.
 */
using UnityEngine;

public class SetPrivacyPolicy : MonoBehaviour
{
    public void SetPolicy(int policy)
    {
        PlayerPrefs.SetInt("Policy", policy);
        FindObjectOfType<AdsManager>().Initialize();
        SettingsManager.singleton.StartSetting(false);
    }
}
