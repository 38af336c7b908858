using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BonusAdsTests
{
    static Slider Timer => Play.Find<TimeManager>().GetComponentInChildren<Slider>();
    static EnvironmentManager Road => Play.Find<EnvironmentManager>();
    static int Kills => Play.Game.player.GetCarsKilledNumber();

    /// <summary>Seeded before the boot, so the whole run (lanes, bonuses) repeats exactly.</summary>
    static void Map(int seed)
    {
        Random.InitState(seed);
        Play.Start();
        Play.EnterMap();
    }

    /// <summary>Hits the cars, starting new rounds as needed, until this bonus pops up.</summary>
    static string Until(string bonus)
    {
        string s = "";
        for (int i = 0; !s.Contains($"Bonus[{bonus}]"); i++)
        {
            Assert.True(i < 1000);
            s = s.Contains("StartNewRound") ? Play.Do("click StartNewRound") : Play.Hit();
        }
        return s;
    }

    static string Rounds(int n, int metres = 153)
    {
        string s = "";
        for (int r = 0; r < n; r++)
        {
            Play.Do("click StartNewRound"); // no such button before the first round
            while (Play.Game.distance < metres) Play.Hit();
            Play.Miss();
            s = Play.Do("wait 0.5");
        }
        return s;
    }

    [Fact]
    public void ABonusPopsUpEachCycleAndTappingBothTakesItWithHalfTheTime()
    {
        Map(5);
        float start = Time.time;
        string s = Play.Hit();
        while (!s.Contains("Bonus[")) s = Play.Hit();
        Assert.InRange(Time.time - start, 7 + 12 / 7f, 9); // spawned at 7 s, it pops up as it reaches the hero
        for (int i = 0; i < 4; i++) s = Play.Hit();
        Assert.DoesNotContain("Bonus[", s); // hidden again a second later
        while (Time.time - start < 15) Play.Hit();
        s = Play.Do("wait 1"); // the next one, 7 s later; the timer drops meanwhile
        Assert.Contains("Bonus[TimeFreeze]", s);
        float time = Timer.value;
        s = Play.Do("tap both");
        Assert.DoesNotContain("Bonus[", s);
        Assert.Contains("Frozen: time frozen", s);
        Assert.InRange(Timer.value - time, 135, 150); // half the bar, less a few frames' drain
        time = Timer.value;
        Play.Do("wait 2");
        Assert.Equal(time, Timer.value); // the timer stands still
        Assert.DoesNotContain("Frozen", Play.Do("wait 0.5")); // for 3 s
        Assert.True(Timer.value < time);
    }

    [Fact]
    public void HelperCarsTakeOverAndKnockTheThirdCarAheadFirstEvenAcrossTheRingsEnd()
    {
        Map(2);
        string s = Until("CarHelpers");
        for (int i = 0; i < 4 && Kills % 5 != 3; i++) s = Play.Hit(); // index 3 of 5: the third car ahead is the ring's first
        Assert.Contains("Bonus[CarHelpers]", s);
        var ahead = Object.FindObjectsOfType<Car>().Where(c => c.GetComponent<BoxCollider>()).OrderByDescending(c => c.transform.position.z).ToArray();
        Play.Do("tap both");
        for (int i = 0; i < 60 && ahead.All(c => c.gameObject.activeSelf); i++) Engine.Frame();
        Assert.Equal(new[] { true, true, false, true, true }, ahead.Select(c => c.gameObject.activeSelf));
        int kills = Kills;
        s = Play.Do("tap left", "tap right", "wait 2"); // input is off; they knock cars away step by step and add time
        Assert.DoesNotContain("StartNewRound", s);
        Assert.True(Kills > kills + 10);
        Assert.NotEmpty(Object.FindObjectsOfType<DestroyOnTime>()); // the knocked cars' wrecks
        Assert.True(Timer.value > 250);
        Play.Do("wait 1"); // for 3 s
        kills = Kills;
        Play.Hit();
        Assert.Equal(kills + 1, Kills);
        Play.Do("wait 2");
        Assert.Empty(Object.FindObjectsOfType<DestroyOnTime>()); // gone 2 s after
    }

    [Fact]
    public void NitroDoublesSpeedAndDistanceStepForItsTime()
    {
        Map(5);
        Until("Nitro");
        Play.Do("tap both");
        Assert.Equal((14f, 6), (Road.GetWorldSpeed(), Play.Game.GetDistanceStep()));
        for (int i = 0; i < 12; i++) Play.Hit();
        Assert.Equal((7f, 3), (Road.GetWorldSpeed(), Play.Game.GetDistanceStep()));
    }

    [Fact]
    public void AShieldSparesOneMissAndGameOverUndoesTheRunningEffect()
    {
        Map(39);
        Until("Shield");
        Assert.Contains("Shield: shield", Play.Do("tap both"));
        Assert.DoesNotContain("Shield", Play.Miss());
        int kills = Kills;
        Play.Hit();
        Assert.Equal(kills + 1, Kills); // the round goes on
        foreach (string bonus in new[] { "Nitro", "Reverse", "TimeFreeze" })
        {
            Until(bonus);
            string s = Play.Do("tap both");
            Assert.True(s.Contains("Reversed:") || s.Contains("Frozen:") || Road.GetWorldSpeed() == 14); // running
            s = (bonus == "Reverse" ? Play.Hit() : Play.Miss()) + Play.Do("wait 0.5"); // a miss
            Assert.Contains("StartNewRound", s);
            Assert.DoesNotContain("Reversed", s);
            Assert.DoesNotContain("Frozen", s);
            Assert.Equal((7f, 3), (Road.GetWorldSpeed(), Play.Game.GetDistanceStep()));
            Play.Do("click StartNewRound");
            Play.Hit();
            Assert.Equal(1, Kills); // the controls are as before
        }
    }

    [Fact]
    public void ReversedControlsAndTheCardBonusGiveCardsAndEngineDeathEndsTheRound()
    {
        Map(1);
        Until("Card");
        int cards = Play.Game.cardsAmount;
        Play.Do("tap both");
        Assert.Equal(cards + 1, Play.Game.cardsAmount);
        Until("Reverse");
        cards = Play.Game.cardsAmount;
        Assert.Contains("Reversed: reversed controls", Play.Do("tap both"));
        Assert.Equal(cards + 3, Play.Game.cardsAmount);
        int kills = Kills;
        for (int i = 0; i < 10; i++) Play.Miss(); // tapping away from the car now hits it
        Assert.Equal(kills + 10, Kills);
        Assert.DoesNotContain("Reversed", Play.Do("wait 0.5")); // for 3 s
        Play.Hit();
        Assert.Equal(kills + 11, Kills);
        Until("EngineDeath");
        Assert.Contains("StartNewRound", Play.Do("tap both", "wait 0.5"));
    }

    [Fact]
    public void AdsStartWithThePrivacyChoiceShowEveryFifthLongRoundAndPayTheRewardedVideo()
    {
        Play.Start();
        Assert.False(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        Play.EnterMap(); // Accept
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO));
        Rounds(1, 60); // 150 m or less does not count
        Rounds(4);
        Assert.Equal(0, Appodeal.shownInterstitials);
        Rounds(1);
        Assert.Equal(1, Appodeal.shownInterstitials);
        Assert.DoesNotContain("WatchAd", Rounds(4)); // ten rounds, 28 cards
        string s = Rounds(1);
        Assert.Equal(2, Appodeal.shownInterstitials);
        Assert.Contains("WatchAd", s);
        int cards = Play.Game.cardsAmount;
        s = Play.Do("click WatchAd");
        Assert.Equal(cards + (int)Appodeal.rewardAmount, Play.Game.cardsAmount);
        Assert.Contains($"Cards: {Play.Game.cardsAmount}", s);
        Assert.DoesNotContain("WatchAd", s);
        Assert.Equal("Popup", Play.Find<GameOverUI>().rewardedPanel.lastTrigger);
        Assert.Equal(Play.Game.cardsAmount, Play.Game.playerStats.cards); // saved
    }

    [Fact]
    public void OfflineNoAdsStartNorShowAndRemovedAdsStopOnlyInterstitials()
    {
        Play.Start();
        Application.internetReachability = NetworkReachability.NotReachable;
        Play.Do("click Accept");
        Assert.False(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        Play.Game.playerStats.Advertise = true; // ads removed, as the purchase saves it
        Play.Game.SavePlayerStats();
        Play.Start(keepHome: true); // online now: the ads start with the menu
        Assert.True(Appodeal.isLoaded(Appodeal.REWARDED_VIDEO));
        Play.EnterMap();
        Assert.Contains("WatchAd", Rounds(10));
        Assert.Equal(0, Appodeal.shownInterstitials);
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.DoesNotContain("WatchAd", Rounds(1));
    }
}
