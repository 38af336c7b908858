/*
 * Persists across scene loads as the single game coordinator. On each load it rebinds the scene's
 * Player and Canvases and then either starts a gameplay round or sets up ads and settings for a
 * menu. A round runs from StartNewRound through StartOdometer, whose coroutine grows the distance
 * and awards cards, to GameOver, which halts play, decides the ad prompts and saves stats. Stats
 * and player data are written with BinaryFormatter to two files, and reads accept only the types
 * SaveDataBinder maps.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class PlayerStats
{
    public int maxDistance;
    public int maxCarCrashed;
    public int cards;
    public bool Advertise;

    public PlayerStats()
    {

    }
}



/// <summary>
/// Per-car values are kept in cars, indexed by car number; LoadPlayerData writes 1 for car 0 when
/// no save exists.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public int currentCar;
    public int currentGarage;
    public int[] cars = new int[40];
    public string lastSession = string.Empty;

    public PlayerData()
    {

    }
}



/// <summary>
/// Restricts deserialization to the two save types plus int arrays and strings, matched by full
/// type name whatever the assembly; any other name throws SerializationException and aborts the
/// load.
/// </summary>
sealed class SaveDataBinder : SerializationBinder
{
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(PlayerStats).FullName)
        {
            return typeof(PlayerStats);
        }
        if (typeName == typeof(PlayerData).FullName)
        {
            return typeof(PlayerData);
        }
        if (typeName == typeof(int[]).FullName)
        {
            return typeof(int[]);
        }
        if (typeName == typeof(string).FullName)
        {
            return typeof(string);
        }
        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
}



public class GameManager : MonoBehaviour
{
    public static GameManager singleton;
    [HideInInspector]
    public PlayerData playerData;
    [HideInInspector]
    public PlayerStats playerStats;
    [HideInInspector]
    public Player player;
    [HideInInspector]
    public int distance;
    int cardsCounter;
    [HideInInspector]
    public int cardsAmount
    {
        get
        {
            return crdAmount - offset;
        }
        set
        {
            crdAmount = value + offset;
        }
    }
    int interstitialCount, rewardedCount, coinsCount;
    int offset, crdAmount;
    const int startDistanceStep = 3;
    const int cardsThreshold = 50;
    const int interstitialThreshold = 5;
    int distanceStep = startDistanceStep;
    int rewardedThreshold = 10;
    int coinsThreshold = 30;
    WaitForSeconds smallUpdate = new WaitForSeconds(0.3f), secondsToOdometer;
    Canvases canvases;
    AdsManager adsManager;
    string dataPath;

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }

        // Drawn from −1000 to 999 on each Awake; saved values are read through cardsAmount, so
        // they are unshifted.
        offset = Random.Range(-1000, 1000);
        playerStats = new PlayerStats();
        playerData = new PlayerData();
        distanceStep = startDistanceStep;
        secondsToOdometer = new WaitForSeconds(0.2f);
        player = FindObjectOfType<Player>();
        canvases = FindObjectOfType<Canvases>();
        // Four levels above the persistent data path; on failure LoadPlayerStats falls back to
        // the persistent data path itself.
        dataPath = Directory.GetParent(Directory.GetParent(Application.persistentDataPath).Parent.Parent.FullName).FullName;

        if (!Directory.Exists(dataPath + "/.blockycarheroes/"))
        {
            Directory.CreateDirectory(dataPath + "/.blockycarheroes/");
        }
        dataPath += "/.blockycarheroes/";
        SceneManager.sceneLoaded += OnLevelWasLoadedFunction;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelWasLoadedFunction;
    }

    /// <summary>
    /// Takes the card count back from playerStats, which GameOver has already updated, and leaves
    /// the odometer stopped until StartOdometer.
    /// </summary>
    public void StartNewRound()
    {
        player.enabled = true;
        CarManager.singleton.StartNewRound();
        TimeManager.singleton.StartNewRound();
        canvases.gameOverUI.HideGameOverUI();
        distance = 0;
        player.StartNewRound();
        canvases.playerInfoUI.NullPlayerInfo(playerStats.cards);
        cardsAmount = playerStats.cards;
        cardsCounter = 0;
        canvases.tutorialPanel.SetActive(true);
    }

    public void StartOdometer()
    {
        StartCoroutine(Odometer());
        canvases.tutorialPanel.SetActive(false);
    }

    public IEnumerator Odometer()
    {
        while (true)
        {
            distance += distanceStep;
            cardsCounter += distanceStep;
            // With the default step of 3, the counter reaches 51 on the 17th tick (3.4 s at 0.2 s
            // per tick) and resets to 0, dropping the extra 1.
            if (cardsCounter >= cardsThreshold)
            {
                cardsCounter = 0;
                cardsAmount++;
                coinsCount++;
                canvases.ShowCoinEffect();
                player.PlayCoinEffect();
            }
            canvases.playerInfoUI.RefreshPlayerInfo(distance, cardsAmount);
            yield return secondsToOdometer;
        }
    }

    public void GameOver()
    {
        // Stops every coroutine this object runs, including the odometer; the ShowGameOverUI
        // started below runs after this.
        StopAllCoroutines();
        canvases.tutorialPanel.SetActive(false);
        CarManager.singleton.AttackPlayer();
        BonusManager.singleton.StopBonusCycle();
        BonusManager.singleton.NullAllBonuses();
        TimeManager.singleton.SetFreezeTime(true);
        player.ShowDieEffect();
        player.PlayDeadSound();
        player.enabled = false;

        // Runs before RefreshPlayerStats, so the screen shows the larger of this run's distance
        // and the old best, and cards earned are the total minus the saved count; e.g. 23 held
        // with 20 saved shows 3.
        if (distance > playerStats.maxDistance)
        {
            StartCoroutine(ShowGameOverUI(distance, cardsAmount - playerStats.cards));
        }
        else
        {
            StartCoroutine(ShowGameOverUI(playerStats.maxDistance, cardsAmount - playerStats.cards));
        }

        // The ad counters change only on a LAN or carrier connection; offline, the rewarded button
        // is hidden.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            if (!PurchaseManager.CheckBuyNoAds())
            {
                // Without the no-ads purchase, only runs over 150 count; at five counted runs an
                // interstitial shows, if an AdsManager is bound, and the count resets.
                if (distance > 150)
                {
                    ++interstitialCount;
                }

                if (interstitialCount >= interstitialThreshold && adsManager)
                {
                    adsManager.ShowInterstitial();
                    interstitialCount = 0;
                }
            }

            ++rewardedCount;
            // Every online game over counts toward the rewarded offer; if both thresholds are met
            // but no rewarded ad is loaded, the button is neither shown nor hidden.
            if (rewardedCount >= rewardedThreshold && coinsCount >= coinsThreshold)
            {
                if (adsManager.isRewardedLoaded())
                {
                    canvases.gameOverUI.ShowRewardedBtn();
                }
            }
            else
            {
                canvases.gameOverUI.HideRewardedBtn();
            }
        }
        else
        {
            canvases.gameOverUI.HideRewardedBtn();
        }

        if (distance >= 1000)
        {
            GPManager.singleton.UnlockAchievment("ACHIEVEMENT_ID_PLACEHOLDER");
        }

        RefreshPlayerStats();
        SavePlayerStats();
    }

    public int GetDistanceStep()
    {
        return distanceStep;
    }

    public void SetDistanceStep(int amount)
    {
        distanceStep = amount;
    }

    public void SetStartDistanceStep()
    {
        distanceStep = startDistanceStep;
    }

    public void PlusCards(int amount)
    {
        cardsAmount += amount;
    }

    public void LoadSceneAsync(int index)
    {
        SceneManager.LoadSceneAsync(index);
    }

    public void NullRewardedStats()
    {
        rewardedCount = 0;
        coinsCount = 0;
    }

    IEnumerator ShowGameOverUI(int _distance, int _cards)
    {
        // Waits 0.3 s before showing the panel and another 0.3 s before setting the player
        // animation to idle.
        yield return smallUpdate;
        canvases.gameOverUI.ShowGameOverUI(_distance, _cards);
        yield return smallUpdate;
        player.SetAnimatorIdle();
        yield return null;
    }

    void OnLevelWasLoadedFunction(Scene scene, LoadSceneMode mode)
    {
        // A duplicate subscribes in Awake and is destroyed only at the end of the frame, so only
        // the instance held in singleton acts.
        if (singleton != this)
        {
            return;
        }

        distanceStep = startDistanceStep;
        secondsToOdometer = new WaitForSeconds(0.2f);
        player = FindObjectOfType<Player>();
        canvases = FindObjectOfType<Canvases>();

        // A Player in the loaded scene marks it as gameplay; any other scene is treated as a menu,
        // except build index 0, which gets no setup.
        if (player != null)
        {
            interstitialCount = 0;
            // Canvases was just looked up again, so the listener attaches to the newly loaded
            // scene's button.
            canvases.gameOverUI.startNewRound.onClick.AddListener(StartNewRound);
            player.GetComponent<PlayerSetup>().SetPlayerModel(playerData.currentCar);
            // Passes the stored value for the selected car minus one; the default 1 written for
            // car 0 gives 0.
            BonusManager.singleton.SetBonusEffectTime(playerData.cars[playerData.currentCar] - 1);
            StartNewRound();
            if(adsManager == null)
                adsManager = GetComponent<AdsManager>();

            adsManager.SetAdsDependenciesGameplay();
        }
        else
        {
            if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                return;
            }

            adsManager = GetComponent<AdsManager>();

            // Ads are initialized only once a "Policy" key exists in PlayerPrefs; the menu
            // dependencies are set either way.
            if(PlayerPrefs.HasKey("Policy") && adsManager != null)
            {
                adsManager.Initialize();
            }
            adsManager.SetAdsDependenciesMenu();

            // With no saved language, applies the top preset without measuring the framerate;
            // otherwise StartSetting loads the saved options.
            if (!PlayerPrefs.HasKey("Lang"))
            {
                SettingsManager.singleton.StartMaximumSettings();
            }
            else
            {
                SettingsManager.singleton.StartSetting(true);
            }
            StartCoroutine(GPManager.singleton.CurrentDateTime());
        }
    }

    public void LoadPlayerStats()
    {
        try
        {
            // The first read uses the derived folder. Any exception switches dataPath to the
            // persistent data path for good, so all later saves and loads use it too; an exception
            // in the second attempt is not caught.
            if (File.Exists(dataPath + "/shaderassets.bin"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                using FileStream file = File.Open(dataPath + "/shaderassets.bin", FileMode.Open);
                playerStats = (PlayerStats)bf.Deserialize(file);
                cardsAmount = playerStats.cards;
                file.Close();
            }
            else
            {
                // With no save yet, cards start at zero and playerStats keeps the blank instance
                // made in Awake.
                cardsAmount = 0;
            }
        }
        catch
        {
            dataPath = Application.persistentDataPath;
            if (File.Exists(dataPath + "/shaderassets.bin"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                using FileStream file = File.Open(dataPath + "/shaderassets.bin", FileMode.Open);
                playerStats = (PlayerStats)bf.Deserialize(file);
                cardsAmount = playerStats.cards;
                file.Close();
            }
            else
            {
                cardsAmount = 0;
            }
        }
    }

    public void SavePlayerStats()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file; no binder is involved when writing.
        FileStream file = File.Create(dataPath + "/shaderassets.bin");

        // Records update only while a Player is bound, that is, in a gameplay scene; the card
        // total is always written.
        if (player)
        {
            if (distance > playerStats.maxDistance)
            {
                playerStats.maxDistance = distance;
            }

            if (player.GetCarsKilledNumber() > playerStats.maxCarCrashed)
            {
                playerStats.maxCarCrashed = player.GetCarsKilledNumber();
            }
        }

        playerStats.cards = cardsAmount;

        bf.Serialize(file, playerStats);
        file.Close();
    }

    /// <summary>
    /// Makes the same record and card updates as SavePlayerStats without touching the disk.
    /// </summary>
    public void RefreshPlayerStats()
    {
        if (player)
        {
            if (distance > playerStats.maxDistance)
            {
                playerStats.maxDistance = distance;
            }

            if (player.GetCarsKilledNumber() > playerStats.maxCarCrashed)
            {
                playerStats.maxCarCrashed = player.GetCarsKilledNumber();
            }
        }

        playerStats.cards = cardsAmount;
    }

    public void SavePlayerData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(dataPath + "/memorycache.bin");

        bf.Serialize(file, playerData);
        file.Close();
    }

    public void LoadPlayerData()
    {
        if (File.Exists(dataPath + "/memorycache.bin"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            using FileStream file = File.Open(dataPath + "/memorycache.bin", FileMode.Open);
            playerData = (PlayerData)bf.Deserialize(file);
            file.Close();
        }
        else
        {
            // On first launch, marks car 0 with 1, selects car 0 and garage 0, and writes the file
            // at once.
            playerData.cars[0] = 1;
            playerData.currentCar = 0;
            playerData.currentGarage = 0;
            SavePlayerData();
        }

    }

    public void DeletePlayerData()
    {
        if (File.Exists(dataPath + "/memorycache.bin"))
        {
            File.Delete(dataPath + "/memorycache.bin");
        }
    }

    public void DeletePlayerStats()
    {
        if (File.Exists(dataPath + "/shaderassets.bin"))
        {
            File.Delete(dataPath + "/shaderassets.bin");
        }
    }
}
