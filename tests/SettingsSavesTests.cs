/*
 * Checks the options panel, the quality and resolution picked from the measured frame rate, the
 * language choice and its fallback, the loading tips and tutorial text, and the binary save files.
 * Save files are written and read directly with BinaryFormatter. Forged files of another type show
 * that a wrong stats file is passed over in favour of the persistent path, while a wrong
 * player-data file makes loading throw. GameFolder expects the home folder to hold .config and
 * exactly one other directory, and Single throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsSavesTests
{
    /// <summary>The game's own folder in the home folder, beside .config.</summary>
    static string GameFolder() => Directory.GetDirectories(Play.Home).Single(d => Path.GetFileName(d) != ".config");

    /// <summary>
    /// This type has a field named like PlayerStats' but is another type, so a file holding it must
    /// be refused.
    /// </summary>
    [Serializable] public class Forged { public int maxDistance = 999; }

    /// <summary>
    /// The outline on each language button marks the highlighted choice, returned as (English,
    /// Russian).
    /// </summary>
    static (bool, bool) Lit(SettingsUI ui) => (ui.engButton.GetComponent<Outline>().enabled, ui.rusButton.GetComponent<Outline>().enabled);

    /// <summary>
    /// Creates or overwrites the file, in the same format the test later reads the game's stats
    /// back with.
    /// </summary>
    static void Write(string file, object value)
    {
        using var stream = File.Create(file);
        new BinaryFormatter().Serialize(stream, value);
    }

    [Fact]
    public void OptionsPanelStagesTheLanguageUntilApplyAndOpensThePrivacyLink()
    {
        Play.Start();
        // The wait lets the first-start settings be written before the panel opens.
        Play.Do("click Accept", "wait 4", "click Options");
        var ui = Play.Find<SettingsUI>();
        Assert.Equal((true, false), Lit(ui));
        Play.Do("click Russian");
        Assert.Equal((false, true), Lit(ui));
        // Choosing Russian only highlights it; the saved language stays en-US until Apply.
        Assert.Equal("en-US", PlayerPrefs.GetString("Lang"));
        Play.Do("click CloseSettings", "click Options");
        Assert.Equal((true, false), Lit(ui)); // the unapplied choice is dropped
        Play.Do("click Russian", "click Apply");
        Assert.Equal("ru", PlayerPrefs.GetString("Lang"));
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Play.Do("click PrivacyPolicy"); }
        finally { Console.SetOut(console); }
        Assert.Contains("[browser] opens " + Scenes.PrivacyUrl, output.ToString());
        // After a restart, Russian is still highlighted, read from the saved setting.
        Play.Start(keepHome: true);
        Play.Do("click Options");
        Assert.Equal((false, true), Lit(Play.Find<SettingsUI>()));
    }

    /// <summary>
    /// Each row maps a frame rate and screen width to the saved quality and preset and the width
    /// applied: 49 fps gives quality 0, while 51 and 60 fps give quality 1; the 1000 px width falls
    /// to preset 4, which shows 1280.
    /// </summary>
    [Theory]
    [InlineData(49, 630, 0, 0, 630)]
    [InlineData(51, 1000, 1, 4, 1280)] // a width with no preset of its own
    [InlineData(60, 1920, 1, 6, 1920)]
    public void MeasuredFrameRateAndScreenPickTheSavedOptionsThatTheNextStartApplies(int fps, int width, int quality, int preset, int shown)
    {
        Play.Start();
        Engine.frameTime = 1f / fps;
        // The resolution is static state shared with other tests, so finally puts back the
        // 1920×1080 they expect.
        Screen.currentResolution = new Resolution { width = width, height = 360 };
        try
        {
            Play.Do("click Decline", "wait 3");
            // Three seconds in, nothing is saved yet; half a second later, the measurement has
            // been stored and applied.
            Assert.False(PlayerPrefs.HasKey("Quality"));
            Play.Do("wait 0.5");
            Assert.Equal((quality, preset), (PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("Resolution")));
            Assert.Equal((quality, shown), (QualitySettings.GetQualityLevel(), Screen.width));
            Assert.Null(Play.Find<FPSCounter>()); // the counter is hidden once it is read
            // Quality and resolution are scrambled so that the next start has to reapply the saved
            // values.
            QualitySettings.SetQualityLevel(1 - quality);
            Screen.SetResolution(1, 1, true);
            Play.Start(keepHome: true); // 60 fps now: loaded, not measured again
            Play.Do("wait 5");
            Assert.Equal((quality, shown), (QualitySettings.GetQualityLevel(), Screen.width));
        }
        finally { Screen.currentResolution = new Resolution { width = 1920, height = 1080 }; }
    }

    [Fact]
    public void RussianTextsFollowTheAppliedLanguage()
    {
        Play.Start();
        Play.Do("click Options", "click Russian", "click Apply", "click CloseSettings");
        // Two Next clicks from the first garage reach the locked garage 3, whose cap text is now
        // in Russian.
        Assert.Contains("Cost: ГАРАЖ ★★", Play.Do("click Shop", "click Garages", "click Next", "click Next"));
        Assert.Contains("Tip: Улучшай машину", Play.Do("click CloseShop", "click Play", "click Map1"));
        Assert.Contains("TutorialText: Нажимай слева или справа", Play.Do("wait 1"));
    }

    [Fact]
    public void TipsComeInTurnAndTutorialPhrasesEveryTwoSecondsThenClear()
    {
        Play.Start();
        var loading = Play.Find<Canvases>().preroll.gameObject;
        // Select is lazy, so the loading screen is toggled only when Assert.Equal enumerates the
        // sequence; each activation shows the next tip, wrapping after three.
        var tips = Enumerable.Range(0, 4).Select(_ =>
        {
            loading.SetActive(true);
            string tip = Play.Find<Tips>().GetComponent<Outputtext>().show.text;
            loading.SetActive(false);
            return tip.Split(' ')[0];
        });
        Assert.Equal(new[] { "Upgrade", "Buy", "Drive", "Upgrade" }, tips);

        Play.EnterMap();
        var tutorial = Play.Find<Outputtext>();
        var shown = new List<(float time, string text)>();
        // For seven seconds of frames, this records the time and text each time the tutorial text
        // changes.
        for (float end = Time.time + 7; Time.time < end; Engine.Frame())
            if (shown.Count == 0 || shown[^1].text != tutorial.show.text) shown.Add((Time.time, tutorial.show.text));
        // The phrases go from "Tap" to "Tap both" to one starting "Every", then the text is
        // cleared, with each change two seconds after the one before.
        Assert.Equal(new[] { "Tap", "Tap", "Every", "" }, shown.Select(s => s.text.Split(' ')[0]));
        Assert.StartsWith("Tap both", shown[1].text);
        Assert.Equal(2, shown[2].time - shown[1].time, 1);
        Assert.Equal(2, shown[3].time - shown[2].time, 1);
        // Once cleared, the tutorial component is disabled.
        Assert.False(tutorial.enabled);
    }

    [Theory]
    [InlineData("de", "GARAGE ★★★", "Tap left")] // saved, with no language file: en-US
    [InlineData(null, "ГАРАЖ ★★★", "Нажимай")] // nothing saved: the device's language
    public void TheSavedLanguageWinsOverTheDeviceAndOneWithNoFileFallsBackToEnglish(string saved, string garage, string tutorial)
    {
        string lang = Environment.GetEnvironmentVariable("LANG");
        // LANG stands for the device language here, and finally restores it for other tests.
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        try
        {
            Play.Start();
            if (saved != null)
            {
                PlayerPrefs.SetString("Lang", saved);
                Play.Start(keepHome: true);
            }
            // A car above garage 1's cap makes the shop show the garage cap text, whose language
            // is what is checked.
            Play.Game.playerData.cars[0] = 3; // above what garage 1 allows
            Play.Game.playerData.currentGarage = 1;
            Assert.Contains("Cost: " + garage, Play.Do("click Shop"));
            Play.Do("click CloseShop");
            Assert.Contains("TutorialText: " + tutorial, Play.EnterMap());
        }
        finally { Environment.SetEnvironmentVariable("LANG", lang); }
    }

    [Fact]
    public void SavesGoToTheGameFolderAndComeBackOnTheNextBoot()
    {
        Play.Start();
        Play.EnterMap();
        for (int i = 0; i < 5; i++) Play.Hit();
        Play.Miss();
        // Claiming the prize stores today's session along with the round's best and cards.
        Play.Do("wait 0.5", "click Menu", "wait 0.5", "click Prize");
        int best = Play.Game.playerStats.maxDistance, cards = Play.Game.cardsAmount;
        string folder = GameFolder();
        // The game folder holds exactly these two save files.
        Assert.Equal(new[] { "memorycache.bin", "shaderassets.bin" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        Play.Start(keepHome: true);
        string menu = Program.Screen();
        Assert.Contains($"Best: {best}m", menu);
        Assert.Contains($"Cards: {cards}", menu);
        Assert.DoesNotContain("Prize", menu); // today's session was stored
    }

    [Fact]
    public void AFileOfAnotherTypeIsRefusedAndLoadingFallsBackToThePersistentPath()
    {
        Play.Start();
        string folder = GameFolder();
        // A forged stats file in the game folder and a valid one with 77 m on the persistent path
        // make the boot load from the persistent path.
        Write(Path.Combine(folder, "shaderassets.bin"), new Forged());
        Write(Path.Combine(Application.persistentDataPath, "shaderassets.bin"), new PlayerStats { maxDistance = 77 });
        Play.Start(keepHome: true);
        Assert.Contains("Best: 77m", Program.Screen());
        Play.Game.cardsAmount = 20;
        Play.Game.SavePlayerStats(); // later saves stay on the fallback path
        using (var stream = File.OpenRead(Path.Combine(Application.persistentDataPath, "shaderassets.bin")))
            Assert.Equal(20, ((PlayerStats)new BinaryFormatter().Deserialize(stream)).cards);
        Write(Path.Combine(Application.persistentDataPath, "memorycache.bin"), new Forged());
        // A player-data file of the wrong type makes loading throw a SerializationException
        // instead of falling back.
        Assert.Throws<SerializationException>(() => Play.Game.LoadPlayerData());
    }

    [Fact]
    public void DeleteCallsRemoveTheSaveFiles()
    {
        Play.Start();
        Play.Game.SavePlayerStats();
        string folder = GameFolder();
        // Player data is already on disk after boot, so saving the stats makes two files.
        Assert.Equal(2, Directory.GetFiles(folder).Length);
        Play.Game.DeletePlayerStats();
        Play.Game.DeletePlayerData();
        Assert.Empty(Directory.GetFiles(folder));
    }
}
