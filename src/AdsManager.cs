/*
 * Shows Appodeal interstitial and rewarded video ads. The SDK is initialized lazily on the first
 * show call, and only when a network is reachable and a "Policy" preference is stored. The stored
 * value, 1 or 0, decides the third argument passed to Appodeal.initialize. When a rewarded video
 * finishes, its amount is added to GameManager's cardsAmount and saved, and whichever UI the
 * SetAdsDependencies methods located is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdsManager : MonoBehaviour, IRewardedVideoAdListener
{

    private static readonly string APP_KEY = "YOUR_APPODEAL_APP_KEY";

    /// <summary>
    /// Set only after Appodeal.initialize runs, so it stays false while offline or with no usable
    /// Policy value, and each show call retries.
    /// </summary>
    private bool isInitialized;

    private MainUI mainUI;
    private PlayerInfoUI playerInfo;
    private Canvases canvases;

    void Start()
    {
    }

    public void ShowInterstitial()
    {
        if (!isInitialized)
        {
            Initialize();
        }

        // The re-check is needed because Initialize can return without initializing, in which case
        // nothing is shown.
        if (isInitialized && Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    public void ShowRewarded()
    {
        if (!isInitialized)
        {
            Initialize();
        }

        if (isInitialized && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
            // Stats are cleared as soon as show is requested, not when the reward callback
            // arrives.
            GameManager.singleton.NullRewardedStats();
        }
    }

    public bool isRewardedLoaded()
    {
       return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }


    public void Initialize()
    {
        // Only carrier data or LAN reachability allows initialization; NotReachable skips it
        // entirely.
        if ( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                     Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            if (isInitialized)
            {
                return;
            }
            // If the key is absent or holds any value other than 0 or 1, neither branch runs and
            // isInitialized stays false.
            if (PlayerPrefs.HasKey("Policy") && PlayerPrefs.GetInt("Policy") == 1) {
                Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);
                Appodeal.initialize(APP_KEY, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, true);
                Appodeal.setRewardedVideoCallbacks(this);
                isInitialized = true;
            }
            else if (PlayerPrefs.HasKey("Policy") && PlayerPrefs.GetInt("Policy") == 0) {
                Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);
                Appodeal.initialize(APP_KEY, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, false);
                Appodeal.setRewardedVideoCallbacks(this);
                isInitialized = true;
            }
        }
    }

    public void SetAdsDependenciesMenu()
    {
        mainUI = FindObjectOfType<MainUI>();
    }

    public void SetAdsDependenciesGameplay()
    {
        playerInfo = FindObjectOfType<PlayerInfoUI>();
        canvases = FindObjectOfType<Canvases>();
        // Every call adds one more ShowRewarded listener to the button, so a repeated call makes
        // one click run it repeatedly.
        canvases.gameOverUI.rewardedBtn.GetComponent<Button>().onClick.AddListener(ShowRewarded);
    }

    public void onRewardedVideoLoaded(bool isPrecache)
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoClosed(bool finished)
    {
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        // The cast truncates toward zero, so an amount of 2.9 adds 2 cards.
        GameManager.singleton.cardsAmount += (int)amount;
        GameManager.singleton.SavePlayerStats();

        // Gameplay UI takes priority, and the menu UI is refreshed only when no PlayerInfoUI was
        // found.
        if (playerInfo != null)
        {
            playerInfo.RefreshPlayerInfo(GameManager.singleton.distance, GameManager.singleton.cardsAmount);
        }
        else if (mainUI != null)
        {
              mainUI.ShowPlayerData();
        }        

        if (canvases != null)
        {
            // This runs only if SetAdsDependenciesGameplay has found the canvases.
            canvases.gameOverUI.rewardedBtn.SetActive(false);
            canvases.gameOverUI.ShowRewardedPanel();
        }
        
    }

    public void onRewardedVideoExpired()
    {
    }
}
