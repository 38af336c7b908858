using System;
using System.Collections;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play: sign-in, leaderboard, achievements, sign-out, and the date of the last session for
/// the daily prize. On boot it loads the saved stats and data, signs in and opens the menu.
/// </summary>
public class GPManager : MonoBehaviour
{
    public static GPManager singleton;
    private static readonly string dateFormat = "yyyy-MM-dd";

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
    }

    void Start()
    {
        GameManager.singleton.LoadPlayerStats();
        GameManager.singleton.LoadPlayerData();
        // The menu opens whether or not sign-in succeeds.
        Social.localUser.Authenticate(success => GameManager.singleton.LoadSceneAsync(1));
    }

    public void UnlockAchievment(string id)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(id, 100.0, success => { });
        }
    }

    public void ShowLeaderboardsUI()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void LogoutGP()
    {
        PlayGamesPlatform.Instance.SignOut();
        Application.Quit();
    }

    /// <summary>
    /// Shows the prize button when today differs from the last session's date.
    /// </summary>
    public IEnumerator CurrentDateTime()
    {
        yield return null;
        if (GameManager.singleton.playerData.lastSession != DateTime.Now.ToString(dateFormat))
        {
            FindObjectOfType<Canvases>().mainUI.ShowPrizeBtn();
        }
    }

    public IEnumerator SetNewSessionDate()
    {
        GameManager.singleton.playerData.lastSession = DateTime.Now.ToString(dateFormat);
        GameManager.singleton.SavePlayerData();
        yield return null;
    }
}
