/*
 * Covers boot, the privacy panel, map unlocking and loading, the core hit-and-miss loop with its
 * timer and odometer, the menu turntable and the road tile scrolling. Each test starts from
 * Play.Start, so time-based checks run at the 1/60 s frame time it sets. The lane checks read the
 * "cars ahead" screen line the way a player would. The engine checks inspect scene objects found
 * with Play.Find.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RoundTests
{
    [Fact]
    public void BootLoadsSavesSignsInAndOpensTheMenu()
    {
        Play.Start();
        // These values are saved and then read back by a second boot on the same home folder.
        Play.Game.playerStats.maxDistance = 321;
        Play.Game.cardsAmount = 2500;
        Play.Game.SavePlayerStats();
        Play.Start(keepHome: true);
        string screen = Program.Screen();
        // Build index 1 is the menu scene that boot ends in.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("Best: 321m", screen);
        Assert.Contains("Cards: 2k", screen);
        Assert.Contains("CarName: Car 1", screen);
        // Boot signs in and posts the loaded best to the leaderboard.
        Assert.Equal(321, Social.scores["YOUR_LEADERBOARD_ID"]);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void PrivacyPanelShowsOnceAndItsChoiceStartsAdsAndSettings()
    {
        Play.Start();
        Assert.Contains("Accept", Program.Screen());
        // Declining stores Policy as 0, and the wait lets the language setting be written.
        string screen = Play.Do("click Decline", "wait 5");
        Assert.DoesNotContain("Accept", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("Policy"));
        Assert.True(PlayerPrefs.HasKey("Lang"));
        // On the next start the privacy panel is not shown again.
        Play.Start(keepHome: true);
        Assert.DoesNotContain("Accept", Program.Screen());
    }

    [Fact]
    public void MapsUnlockByGarageAndLoadWithTheNextTip()
    {
        Play.Start();
        Assert.Contains("Map2(off)", Play.Do("click Play"));
        // Owning garage index 1 unlocks map 2 but not map 3.
        Play.Game.playerData.currentGarage = 1;
        string maps = Play.Do("click CloseMaps", "click Play");
        Assert.Contains("Map2,", maps);
        Assert.Contains("Map3(off)", maps);
        Assert.Contains("Tip: Upgrade your car", Play.Do("click Map2"));
        Play.Do("wait 1");
        // Map 2 loads as build index 3, with its own road tiles.
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("Map2Tile", Play.Find<EnvironmentManager>().movObjects[0].name);
        Play.Game.LoadSceneAsync(1);
        Play.Do("wait 1");
        // Toggling the loading screen works the way a later load would, and the tip moves on from
        // the one shown for map 2.
        var loading = Play.Find<Canvases>().preroll.gameObject;
        loading.SetActive(true);
        loading.SetActive(false);
        loading.SetActive(true);
        Assert.Contains("Tip: Buy the next garage", Program.Screen());
    }

    [Fact]
    public void HitsMoveTheCarsUpAndStartOdometerAndTimer()
    {
        Play.Start();
        string start = Play.EnterMap();
        Assert.Contains("TutorialText: Tap left or right", start);
        var time = Play.Find<TimeManager>().GetComponentInChildren<UnityEngine.UI.Slider>();
        float full = time.value;
        Play.Do("wait 2");
        Assert.Equal(full, time.value); // frozen before the first hit
        // The screen line splits into "cars", "ahead:", the nearest lane and the second lane, so
        // index 3 is the second car, which becomes the nearest at index 2 after the hit.
        string second = start.Split('\n').First(l => l.StartsWith("cars ahead")).Split(' ')[3];
        string screen = Play.Hit();
        Assert.Single(Play.Game.player.hitParticles, p => p.gameObject.activeSelf);
        Assert.Equal(second, screen.Split('\n').First(l => l.StartsWith("cars ahead")).Split(' ')[2]);
        Assert.DoesNotContain("TutorialText", screen);
        // One hit adds less than 60 to the timer.
        Assert.True(time.value < full + 60);
        Play.Do("wait 2"); // below the cap, a helper car's knock adds twice a hit's time
        float before = time.value;
        // PlusTime measures a single hit's gain, and PlusTimeDouble must then add twice that
        // amount, to 3 decimals; the wait first drains the bar below the cap so neither gain is
        // clipped.
        TimeManager.singleton.PlusTime();
        float hit = time.value - before;
        TimeManager.singleton.PlusTimeDouble();
        Assert.Equal(2 * hit, time.value - before - hit, 3);
        for (int i = 0; i < 16; i++) screen = Play.Hit();
        // 1 + 16 hits = 17 kills, so the division gives 1 only if every hit counted.
        Assert.Equal(1, Play.Game.player.GetCarsKilledNumber() / 17);
        Assert.Contains($"Distance: {Play.Game.distance}", screen);
        Assert.Contains("Cards: 1", screen); // one card per 50 m
        Play.Do("wait 0.5");
        Assert.DoesNotContain(Play.Game.player.hitParticles, p => p.gameObject.activeSelf); // hit effects hide
    }

    [Fact]
    public void AMissEndsTheRoundAndTheRecordIsKept()
    {
        Play.Start();
        Play.EnterMap();
        for (int i = 0; i < 8; i++) Play.Hit();
        Play.Miss();
        string over = Play.Do("wait 0.5");
        // In the first round, the distance reached becomes the saved best.
        int best = Play.Game.distance;
        Assert.Contains($"BestDistance: {best}", over);
        Assert.Contains($"CardsEarned: {Play.Game.cardsAmount}", over);
        Assert.Contains("StartNewRound", over);
        Assert.Equal(best, Play.Game.playerStats.maxDistance);
        string again = Play.Do("click StartNewRound");
        Assert.DoesNotContain("StartNewRound", again);
        Assert.Contains("Distance: 0", again);
        Play.Do("wait 10"); // timer never started: the round waits for the first hit
        Play.Hit();
        Assert.Contains("BestDistance:", Play.Do("wait 5")); // the timer runs out
        // Back in the menu, the saved best shows as the menu's Best.
        Assert.Contains($"Best: {Play.Game.playerStats.maxDistance}m", Play.Do("click Menu", "wait 0.5"));
    }

    [Fact]
    public void TurntableSpinsOnDragThenFadesIntoTheIdleSpin()
    {
        Play.Start();
        var turntable = Play.Find<CameraMoveAround>().transform;
        float before = turntable.localEulerAngles.y;
        Play.Do("drag 3");
        float spun = turntable.localEulerAngles.y;
        // A three-second drag turns the turntable by more than 60°, which is ten frames at 6°
        // each.
        Assert.True(before - spun > 6 * 10); // 6° a frame at first
        Play.Do("wait 3");
        float faded = turntable.localEulerAngles.y;
        Play.Do("wait 1");
        // Once the drag has faded, the idle spin turns by -2/30 × 75 = -5° in one second, to one
        // decimal.
        Assert.Equal(-2f / 30 * 75, turntable.localEulerAngles.y - faded, 1);
    }

    [Fact]
    public void RoadTilesScrollInAShuffledOrderAndNitroDoublesTheSpeed()
    {
        Play.Start();
        Play.EnterMap();
        var road = Play.Find<EnvironmentManager>();
        var shown = new System.Collections.Generic.List<string>();
        // Over 400 frames, this records the nearest active tile's name each time it changes.
        for (int i = 0; i < 400; i++)
        {
            Engine.Frame();
            string first = road.movObjects.Where(t => t.gameObject.activeSelf).OrderBy(t => t.localPosition.z).First().name;
            if (shown.Count == 0 || shown[^1] != first) shown.Add(first);
        }
        // At least four changes but only three distinct names show that the tiles are recycled in
        // turn.
        Assert.True(shown.Count >= 4);
        Assert.Equal(3, shown.Distinct().Count());
        road.SetDoubledSpeed();
        // Setting the frame time to fixedDeltaTime makes each frame one physics step.
        Engine.frameTime = Time.fixedDeltaTime;
        var tile = road.movObjects.Where(t => t.gameObject.activeSelf).OrderBy(t => t.localPosition.z).Last();
        float z = tile.localPosition.z;
        while (z == tile.localPosition.z) Engine.Frame(); // the swap step moves nothing
        // The range brackets 0.28, the doubled world speed of 14 seen with nitro over a 0.02 s
        // step.
        Assert.InRange(z - tile.localPosition.z, 0.27f, 0.29f);
    }
}
