/*
 * Drives the main menu through Play's command runner and checks the shop, card packs, ad removal,
 * the daily prize with its rating panel, the leaderboard and exit, by reading the returned screen
 * text and the game's saved fields. Each test begins with Play.Start on a fresh home folder and
 * often restarts with keepHome: true, so a passing check shows the value was written to disk and
 * not only held in memory. Printed captures console output for actions that only print, such as
 * opening a browser or quitting. NewDay backdates the stored last session so that the next boot
 * counts as a new day.
 */
using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns what the commands printed, not the screen, by pointing Console.Out at a
    /// StringWriter; the finally block puts the old writer back, so a failing command cannot leave
    /// later tests printing into this buffer.
    /// </summary>
    static string Printed(params string[] commands)
    {
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { Play.Do(commands); } finally { Console.SetOut(console); }
        return printed.ToString();
    }

    /// <summary>
    /// Narrows a check to the button list, so a word that also appears in other screen text is not
    /// matched; First throws if the screen has no buttons line.
    /// </summary>
    static string Buttons(string screen) => screen.Split('\n').First(l => l.StartsWith("buttons: "));

    /// <summary>
    /// Stores a last session far in the past, saves it and boots again on the same home, so the
    /// boot sees the previous session as an earlier day and offers the prize again.
    /// </summary>
    static void NewDay()
    {
        Play.Game.playerData.lastSession = "2000-01-01";
        Play.Game.SavePlayerData();
        Play.Start(keepHome: true);
    }

    [Fact]
    public void ShopBuysUpgradesAndEquipsACarThatTheMenuThenShows()
    {
        Play.Start();
        // 200 cards pays 150 for car 2 and 50 for its first upgrade, which leaves the 0 checked
        // after closing the shop.
        Play.Game.cardsAmount = 200;
        string car2 = Play.Do("click Accept", "click Shop", "click Next");
        Assert.Contains("ItemName: Car 2", car2);
        Assert.Contains("Cost: 150", car2);
        // The first Buy purchases the car and the second upgrades it to level 2.
        Assert.Contains("ItemLevel: 2", Play.Do("click Buy", "click Buy"));
        Assert.Contains("ACHIEVEMENT_ID_1", Social.achievements); // a car owned besides the first
        string menu = Play.Do("click Equip", "click CloseShop");
        Assert.Contains("CarName: Car 2", menu);
        Assert.Contains("CarLevel: 2", menu);
        Assert.Contains("Cards: 0", menu);
        // A restart on the same home shows that the equipped car was saved.
        Play.Start(keepHome: true);
        Assert.Contains("CarName: Car 2", Program.Screen());
    }

    [Fact]
    public void UpgradesCostMoreByLevelAndStopAtTheGarageCapUntilTheNextGarageIsBought()
    {
        Play.Start();
        string poor = Play.Do("click Accept", "click Shop");
        Assert.Contains("Buy(off)", poor);
        Assert.Contains("Buy(off)", Play.Do("click Next")); // car 2 costs 150
        // 2350 covers the three upgrades (50 + 100 + 200 = 350) plus the two garages, leaving
        // exactly 0 shop cards at the end.
        Play.Game.cardsAmount = 2350;
        string level1 = Play.Do("click Cars");
        Assert.Contains("Cost: 50", level1);
        Assert.DoesNotContain("Star1", level1);
        // One upgrade brings car 1 to garage 1's cap, so the cost line names the garage needed
        // instead of a price and Buy is greyed out.
        string capped = Play.Do("click Buy");
        Assert.Contains("Cost: GARAGE ★★\n", capped);
        Assert.Contains("Star1", capped);
        Assert.Contains("Buy(off)", capped);
        // From the first garage, two Next clicks reach garage 3, which stays locked while garage 2
        // is unowned.
        string garage3 = Play.Do("click Garages", "click Next", "click Next");
        Assert.Contains("Cost: GARAGE ★★\n", garage3); // only the next garage can be bought
        Assert.Contains("Buy(off)", garage3);
        Assert.DoesNotContain("GARAGE", Play.Do("click Previous")); // garage 2 is for sale
        Play.Do("click Buy");
        string level2 = Play.Do("click Cars");
        Assert.Contains("Cost: 100", level2);
        Assert.Contains("Cost: GARAGE ★★★", Play.Do("click Buy"));
        Play.Do("click Garages", "click Next", "click Buy");
        Assert.Contains("ACHIEVEMENT_ID_6", Social.achievements);
        string level3 = Play.Do("click Cars");
        Assert.Contains("Cost: 200", level3);
        Assert.Contains("Star2", level3);
        string top = Play.Do("click Buy");
        Assert.Contains("Star3", top);
        // At the top level the Buy button is gone from the button list, not just greyed out.
        Assert.DoesNotContain("Buy", Buttons(top));
        Assert.Contains("ShopCards: 0", top);
        // The index is zero-based: 2 is the third garage.
        Assert.Equal(2, Play.Game.playerData.currentGarage);
    }

    [Fact]
    public void Car14IsEarnedOnceByDistanceAndCar15IsHidden()
    {
        Play.Start();
        // 999 m is one short of the 1000 m price shown for this car, so it stays locked.
        Play.Game.playerStats.maxDistance = 999;
        Play.Game.cardsAmount = 5000;
        // Fourteen Next clicks from the first car reach the item at index 14, labelled Car 15.
        string car14 = Play.Do(new[] { "click Accept", "click Shop" }.Concat(Enumerable.Repeat("click Next", 14)).ToArray());
        Assert.Contains("ItemName: Car 15", car14);
        Assert.Contains("Cost: 1000m", car14);
        Assert.Contains("Buy(off)", car14);
        string car15 = Play.Do("click Next");
        Assert.Contains("HiddenCar: ?", car15);
        Assert.Contains("Cost: 3000", car15);
        Play.Game.playerStats.maxDistance = 1000;
        // Reopening the shop after the best reaches 1000 m grants the car, which is marked owned
        // in cars[14] without any cards being spent.
        Play.Do("click CloseShop", "click Shop", "click CloseShop", "click Shop");
        Assert.Equal(1, Play.Game.playerData.cars[14]);
        Assert.Contains("Equip", Play.Do(Enumerable.Repeat("click Next", 14).ToArray()));
    }

    [Fact]
    public void CardPacksShowTheirPricesAndOnlyAPaidPackCreditsItsCards()
    {
        Play.Start();
        string small = Play.Do("click Accept", "click CardPacks");
        Assert.Contains("PackGives: 100", small);
        Assert.Contains("PackPrice: $ 0.99", small);
        Assert.Contains("PackPrice: $ 2.99", Play.Do("click PackNext"));
        string huge = Play.Do("click PackNext");
        Assert.Contains("PackGives: 2000", huge);
        Assert.Contains("PackPrice: $ 9.99", huge);
        // A declined payment only prints, so the output is captured with Printed; the card count
        // stays 0.
        Assert.Contains("payment declined", Printed("click BuyPack"));
        Assert.Equal(0, Play.Game.cardsAmount);
        UnityPurchasing.TestPays = true;
        // 2000 cards are shown in the short form 2k.
        Assert.Contains("PackCards: 2k", Play.Do("click BuyPack"));
        Assert.Contains("Cards: 2k", Play.Do("click ClosePacks"));
        // Loading the menu scene again creates a new shop whose pack index starts at the 100-card
        // pack; the final 2100 = 2000 + 100 shows that the second purchase was credited only once.
        Play.Game.LoadSceneAsync(1); // a later menu visit: only its own shop credits a pack
        Play.Do("wait 1", "click CardPacks", "click BuyPack");
        Play.Start(keepHome: true);
        Assert.Equal(2100, Play.Game.cardsAmount);
    }

    [Fact]
    public void RemoveAdsWhenPaidIsSavedAndTheOfferHides()
    {
        Play.Start();
        Assert.Contains("RemoveAds", Play.Do("click Accept", "click RemoveAds"));
        // The unpaid click leaves the offer on screen and the no-ads check false.
        Assert.False(PurchaseManager.CheckBuyNoAds());
        UnityPurchasing.TestPays = true;
        Assert.DoesNotContain("RemoveAds", Play.Do("click RemoveAds"));
        // After the paid purchase, a restart shows that the Advertise flag was saved and the offer
        // stays hidden.
        Play.Start(keepHome: true);
        Assert.True(Play.Game.playerStats.Advertise);
        Assert.DoesNotContain("RemoveAds", Program.Screen());
    }

    [Fact]
    public void RemovedAdsSkipTheInterstitialOfFiveRoundsOver150m()
    {
        Play.Start();
        // Advertise set to true marks ads as removed.
        Play.Game.playerStats.Advertise = true;
        Play.EnterMap();
        for (int i = 0; i < 5; i++)
        {
            Play.Hit();
            // Forcing 200 m before the miss makes each of the five rounds count as longer than 150
            // m.
            Play.Game.distance = 200;
            Play.Miss();
            Play.Do("wait 0.5", "click StartNewRound");
        }
        // The interstitial is still loaded but is never shown.
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        Assert.Equal(0, Appodeal.shownInterstitials);
    }

    [Fact]
    public void DailyPrizeCredits35CardsAsksForARatingAndHidesUntilTheNextDay()
    {
        Play.Start();
        // A best of 250 m is over the 200 m needed for the rating panel.
        Play.Game.playerStats.maxDistance = 250;
        string prized = Play.Do("click Accept", "click Prize");
        Assert.Contains("Cards: 35", prized);
        Assert.DoesNotContain("Prize", prized);
        Assert.DoesNotContain("RateMessage", prized);
        // The rating panel appears only after a one-second wait, not together with the prize.
        Assert.Contains("RateMessage", Play.Do("wait 1"));
        Assert.Contains("[browser] opens http://play.google.com/store/apps/details?id=com.arcade.game", Printed("click RateNow"));
        // A restart on the same day keeps the 35 cards and leaves the prize hidden.
        Play.Start(keepHome: true);
        string next = Program.Screen();
        Assert.Contains("Cards: 35", next);
        Assert.DoesNotContain("Prize", next);
    }

    [Fact]
    public void PrizeReturnsEachNewDayAndTheRatePanelOnlyOnceAfter200m()
    {
        Play.Start();
        // With a best of 0 m, the rating panel does not appear.
        Assert.DoesNotContain("RateMessage", Play.Do("click Accept", "click Prize", "wait 2")); // best 0 m
        NewDay();
        Play.Game.playerStats.maxDistance = 250;
        Assert.Contains("RateMessage", Play.Do("click Prize", "wait 1"));
        NewDay();
        Play.Game.playerStats.maxDistance = 250;
        // On the third day the panel stays away because it was already shown once, and three daily
        // prizes give 105 = 3 × 35 cards.
        string third = Play.Do("click Prize", "wait 2");
        Assert.DoesNotContain("RateMessage", third);
        Assert.Contains("Cards: 105", third);
    }

    [Fact]
    public void GooglePlayGetsTheBestShowsTheLeaderboardAndExitSignsOutAndQuits()
    {
        Play.Start();
        Play.EnterMap();
        Play.Hit();
        // Forcing 400 m before the miss makes this round the best.
        Play.Game.distance = 400;
        Play.Miss();
        // Back in the menu, the best is reported to the leaderboard under its ID.
        Play.Do("wait 0.5", "click Menu", "wait 1");
        int best = Play.Game.playerStats.maxDistance;
        Assert.True(best >= 400);
        Assert.Equal(best, Social.scores["YOUR_LEADERBOARD_ID"]);
        Assert.Contains($"YOUR_LEADERBOARD_ID: {best}", Printed("click Leaderboard"));
        // Exit prints a quit line, sets Application.quitting and signs the local user out.
        Assert.Contains("[app] quits", Printed("click Exit"));
        Assert.True(Application.quitting);
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void SignedOutTheMenuHidesTheLeaderboardAndTheRemoveAdsOffer()
    {
        Play.Start();
        // Exit signs the player out, so the menu loaded next is built signed out.
        Play.Do("click Accept", "click Exit");
        Play.Game.LoadSceneAsync(1);
        string menu = Play.Do("wait 1");
        Assert.Contains("Play", Buttons(menu));
        Assert.DoesNotContain("Leaderboard", menu);
        Assert.DoesNotContain("RemoveAds", menu);
    }
}
