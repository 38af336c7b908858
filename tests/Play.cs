// Test helper: starts the game afresh through the start program, with a new home folder for its
// saves and the stand-ins as on a new device, and runs the start's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string Home;

    /// <summary>Boots into the menu; keepHome starts again on the same device, as a next start.</summary>
    public static void Start(bool keepHome = false)
    {
        Engine.Reset();
        if (!keepHome) Home = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Path.Combine(Home, ".config", "unity3d", "Studio", "Game");
        Application.quitting = false;
        Cursor.visible = true;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.frameTime = 1f / 60f;
        Social.localUser.authenticated = false;
        Social.scores.Clear();
        Social.achievements.Clear();
        Appodeal.initializedTypes = 0;
        Appodeal.shownInterstitials = 0;
        UnityPurchasing.TestPays = false;
        // The store (and a paid receipt) lives in PurchaseManager's statics, which a new process drops.
        typeof(PurchaseManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Program.Boot();
    }

    public static string Do(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands) screen = Program.Command(command);
        return screen;
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static GameManager Game => GameManager.singleton;

    /// <summary>From the menu into map 1, past the loading screen.</summary>
    public static string EnterMap() => Do("click Accept", "click Play", "click Map1", "wait 1");

    /// <summary>The lane of the nearest car, read from the screen as a player would.</summary>
    static string NearestLane() => Program.Screen().Split('\n').First(l => l.StartsWith("cars ahead: ")).Split(' ')[2];

    /// <summary>Taps the side of the nearest car.</summary>
    public static string Hit() => Do("tap " + NearestLane());

    public static string Miss() => Do("tap " + (NearestLane() == "left" ? "right" : "left"));
}
