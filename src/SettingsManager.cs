/*
 * Holds the chosen language, quality level and resolution preset, stored in PlayerPrefs under
 * "Lang", "Quality" and "Resolution". StartSetting acts once per instance: with a saved language
 * it loads and applies all three options; otherwise it picks the language from the system
 * language, sets quality from a measured framerate and saves. Fresh resolution presets 0 to 6 are
 * chosen from the current screen width and applied as fixed fullscreen sizes.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager singleton;
    FPSCounter fpsCounter;
    [HideInInspector]
    public string language = "en-US";
    [HideInInspector]
    public int quality = 1;
    [HideInInspector]
    public int resolution = 1;
    bool wasLoaded;

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }

        // Runs in every instance's Awake, including a duplicate that is being destroyed.
        Application.targetFrameRate = 60;
    }

    public void StartSetting(bool instant)
    {
        if (!wasLoaded)
        {
            fpsCounter = FindObjectOfType<FPSCounter>();

            if (PlayerPrefs.HasKey("Lang"))
            {
                LoadOptions();
            }
            else
            {
                if (Application.systemLanguage == SystemLanguage.Russian)
                {
                    language = "ru";
                }
                else
                {
                    language = "en-US";
                }

                if (!instant)
                {
                    // Delays the framerate reading by four seconds; with instant set, it is taken
                    // at once.
                    Invoke("SetDefaultSettings", 4.0f);
                }
                else
                {
                    SetDefaultSettings();
                }
            }

            // Set on the delayed path as well, so a second call before the Invoke fires does
            // nothing.
            wasLoaded = true;
        }
    }

    public void SetDefaultSettings()
    {
        // Relies on fpsCounter found in StartSetting; a reading below 50 selects quality 0 and
        // anything else selects 1, e.g. 48 gives 0.
        float last = fpsCounter.GetLastFramerate();
        Debug.Log(last);
        SwitchScreenResolution();

        if (last < 50)
        {
            quality = 0;
            QualitySettings.SetQualityLevel(0);
        }
        else if (last >= 50)
        {
            quality = 1;
            QualitySettings.SetQualityLevel(1);
        }

        // The counter is switched off after its single reading.
        fpsCounter.gameObject.SetActive(false);
        SetResolution();
        SaveOptions();
    }

    /// <summary>
    /// Nothing is saved here, so the "Lang" key stays absent and the next menu load takes this path
    /// again.
    /// </summary>
    public void StartMaximumSettings()
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            language = "ru";
        }
        else
        {
            language = "en-US";
        }

        SwitchScreenResolution();
        quality = 1;
        QualitySettings.SetQualityLevel(1);
        SetResolution();
    }

    void SwitchScreenResolution()
    {
        // Widths of 630 or less map to 0, the exact widths 700, 800, 900, 1280 and 1600 map to 1
        // to 5, 1920 or more maps to 6, and anything else, e.g. 1080 or 1440, maps to 4
        // (1280×720).
        if (Screen.currentResolution.width <= 630)
        {
            resolution = 0;
        }
        else if (Screen.currentResolution.width == 700)
        {
            resolution = 1;
        }
        else if (Screen.currentResolution.width == 800)
        {
            resolution = 2;
        }
        else if (Screen.currentResolution.width == 900)
        {
            resolution = 3;
        }
        else if (Screen.currentResolution.width == 1280)
        {
            resolution = 4;
        }
        else if (Screen.currentResolution.width == 1600)
        {
            resolution = 5;
        }
        else if (Screen.currentResolution.width >= 1920)
        {
            resolution = 6;
        }
        else
        {
            resolution = 4;
        }
    }

    void SetLowerResolution()
    {
        // Steps one preset down; 0 stays at 0 and any preset above 4, including 6, drops to 4.
        if (resolution == 0)
        {
            resolution = 0;
        }
        else if (resolution == 1)
        {
            resolution = 0;
        }
        else if (resolution == 2)
        {
            resolution = 1;
        }
        else if (resolution == 3)
        {
            resolution = 2;
        }
        else if (resolution == 4)
        {
            resolution = 3;
        }
        else
        {
            resolution = 4;
        }
    }

    void SetResolution()
    {
        // Presets outside 0 to 6 leave the resolution unchanged.
        if (resolution == 0)
        {
            Screen.SetResolution(630, 360, true);
        }
        else if (resolution == 1)
        {
            Screen.SetResolution(700, 394, true);
        }
        else if (resolution == 2)
        {
            Screen.SetResolution(800, 450, true);
        }
        else if (resolution == 3)
        {
            Screen.SetResolution(900, 506, true);
        }
        else if (resolution == 4)
        {
            Screen.SetResolution(1280, 720, true);
        }
        else if (resolution == 5)
        {
            Screen.SetResolution(1600, 900, true);
        }
        else if (resolution == 6)
        {
            Screen.SetResolution(1920, 1080, true);
        }
    }

    public void SaveOptions()
    {
        PlayerPrefs.SetString("Lang", language);
        PlayerPrefs.SetInt("Quality", quality);
        PlayerPrefs.SetInt("Resolution", resolution);
        PlayerPrefs.Save();
    }

    void LoadOptions()
    {
        language = PlayerPrefs.GetString("Lang");
        // GetInt returns 0 for a missing key, so a saved language without the other keys yields
        // quality 0 and the 630×360 preset.
        quality = PlayerPrefs.GetInt("Quality");
        resolution = PlayerPrefs.GetInt("Resolution");
        ApplyOptions();
    }

    public void ApplyOptions()
    {
        QualitySettings.SetQualityLevel(quality);
        SetResolution();
    }
}
