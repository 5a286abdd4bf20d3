// The game's scripts run through the start's scene building and frames: what each does, then the rules it rests on.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Lanredor;
using Lanredor.MenuScene;
using Lanredor.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// A ping target that answers without a network.
    /// </summary>
    static readonly string[] Loopback = { "127.0.0.1" };

    // A clean start: the last game quit, a fresh data folder unless one is given.
    static string NewGame(string dataPath = null, string[] pingIps = null)
    {
        Application.Quit();
        GeneralSettings.showSplash = true;
        Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
        Game.Start(pingIps ?? Loopback);
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Captures what one command prints and restores the console afterwards.
    /// </summary>
    static string Output(string command)
    {
        var standard = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Game.Command(command);
        Console.SetOut(standard);
        return output.ToString();
    }

    static T Get<T>(string name) => Game.objects[name].GetComponent<T>();

    [Fact]
    public void SplashDestroysOldSettingsAndActivatesTheMenuOnlyOnLoadNextScene()
    {
        Application.Quit();
        // A GeneralSettings made before the splash, which the splash is expected to have destroyed
        // after one second of loop time, that is 60 frames.
        var old = new GameObject("old").AddComponent<GeneralSettings>();
        Game.Splash(Loopback);
        for (var i = 0; i < 60; i++) PlayerLoop.Frame();
        Assert.False(old);
        // The menu is built only after LoadNextScene, not by frames alone.
        Assert.False(Game.objects.ContainsKey("Rate Us"));
        Get<SplashLoader>("SplashLoader").LoadNextScene();
        Game.Settle();
        Assert.True(Game.objects.ContainsKey("Rate Us"));
    }

    [Fact]
    public void NetworkObserversAreToldWhatThePingFound()
    {
        NewGame();
        Assert.EndsWith("MenuController reachable, AssetsController reachable, BannerAndInterstital reachable", Game.Screen());
        // A name under .invalid never resolves, so the ping fails.
        NewGame(pingIps: new[] { "no.such.host.invalid" });
        Assert.EndsWith("MenuController not reachable, AssetsController not reachable, BannerAndInterstital not reachable", Game.Screen());
    }

    [Fact]
    public void DestroyedObserverIsNotToldAndASecondNetworkInformationsGoes()
    {
        NewGame();
        var banner = Get<BannerAndInterstital>("BannerAndInterstital");
        // Cleared so that any later report reaching the destroyed banner would show.
        banner.networkReachable = null;
        UnityEngine.Object.Destroy(banner.gameObject);
        var first = NetworkInformations.Instance;
        // A second NetworkInformations is expected to be destroyed at once, leaving the first as
        // Instance.
        Assert.False(new GameObject("second").AddComponent<NetworkInformations>());
        Assert.Same(first, NetworkInformations.Instance);
        Get<MenuController>("MenuController").networkReachable = null;
        first.StartCheckInternetReachabilityCoroutine();
        Game.Settle();
        Assert.Null(banner.networkReachable);
        Assert.True(Get<MenuController>("MenuController").networkReachable);
    }

    [Fact]
    public void LogsAreWrittenOnEachPauseButTheFirstAndTheFiveNewestKept()
    {
        var logs = NewGame() + "/Logs";
        Assert.Empty(Directory.GetFiles(logs));
        // Pause and resume alternate seven times, and each sends OnApplicationPause and writes a
        // log. The pause message sent when the scripts woke wrote none, so Log 01 to 07 are
        // written and the two oldest are dropped.
        for (var i = 0; i < 7; i++) Game.Command(i % 2 == 0 ? "pause" : "resume");
        var names = Directory.GetFiles(logs).Select(Path.GetFileName).OrderBy(name => name);
        Assert.Equal(new[] { "Log 03.txt", "Log 04.txt", "Log 05.txt", "Log 06.txt", "Log 07.txt" }, names);
    }

    [Fact]
    public void LogReportHoldsTheSessionAndTheFolderIsWrittenOnlyWhileTheSplashShows()
    {
        var logs = NewGame() + "/Logs";
        Debug.Log("a message from the game");
        var report = Encoding.ASCII.GetString(LogCollector.Instance.CalculateBytes());
        Assert.Contains("Log: a message from the game", report);
        Assert.Contains("SESSION ENDED ON", report);
        // With showSplash false, the pause writes no log.
        GeneralSettings.showSplash = false;
        Game.Command("pause");
        Assert.Empty(Directory.GetFiles(logs));
        GeneralSettings.showSplash = true;
        Game.Command("resume");
        Assert.Single(Directory.GetFiles(logs));
        Game.Command("send LogCollector DeleteLogFolder");
        Assert.Empty(Directory.GetFiles(logs));
    }

    [Fact]
    public void NativeAdPromotesAnotherGameAndItsTapOpensTheMarket()
    {
        NewGame();
        // Forty show cycles, each expected to title a game other than this one, whose package is
        // also gameFourNativeInfo.
        for (var i = 0; i < 40; i++)
        {
            Game.Command("hide Native Ad");
            Game.Command("show Native Ad");
            Assert.NotEqual(LanguageManager.CrossPromoGameFour, Get<TextExtender>("Title").text);
        }
        Assert.False(Game.objects["Loading"].activeSelf);
        Assert.False(Game.objects["Ad Placeholder"].activeSelf);
        Assert.Equal(LanguageManager.playNow, Get<TextExtender>("Install").text);
        // The tap is expected to open one of the three other games, with this game's name as the
        // referrer.
        Assert.Matches(@"OpenURL: market://details\?id=com\.lanredor\.game(one|two|three)&referrer=utm_source%3DProgram%26utm_campaign%3DNativeCP",
            Output("click Install"));
        Assert.False(GeneralSettings.showSplash);
    }

    [Fact]
    public void RateUsOpensTheStoreThenShowsTheCurrentWorld()
    {
        NewGame();
        // World index 1 is the second world, so World 2 Levels should show.
        GeneralSettings.currentWorld = 1;
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.lanredor.program", Output("click Rate"));
        // Later is off while the thank-you runs and comes back once Settle has let the coroutines
        // end.
        Assert.False(Get<Button>("Later").interactable);
        Game.Settle();
        Assert.False(Game.objects["Rate Us"].activeSelf);
        Assert.True(Game.objects["World 2 Levels"].activeSelf);
        Assert.True(Game.objects["Settings"].activeSelf);
        Assert.True(Get<Button>("Later").interactable);
    }

    [Fact]
    public void RewardedVideoGivesCoinsThatTheNextStartReadsBack()
    {
        var dataPath = NewGame();
        // A completed video should show +100 and a failed one the not-available text, with coins
        // staying at 100.
        Game.Command("send RewardVideoManager RewardVideoCompleted true");
        Assert.Equal("+100", Get<TextExtender>("Text").text);
        Game.Command("send RewardVideoManager RewardVideoCompleted false");
        Assert.Equal(LanguageManager.VideoNotAvailable, Get<TextExtender>("Text").text);
        Assert.Equal(100, GeneralSettings.coins);
        // Reset in memory, so the 100 that the next start reads can only come from the saved
        // prefs.
        GeneralSettings.coins = 0;
        NewGame(dataPath);
        Assert.Equal(100, GeneralSettings.coins);
    }

    [Fact]
    public void SoundTogglesSwapTheSpriteAreKeptAndGateWhatPlays()
    {
        var dataPath = NewGame();
        // The click plays while sound is on; then music and sound are both turned off.
        Game.Command("send SoundManager SoundClickPlay");
        Assert.True(SoundManager.Instance.soundClick.isPlaying);
        SoundManager.Instance.soundClick.Stop();
        Game.Command("click Music");
        Game.Command("click Sound");
        Assert.Equal("music off", Get<Image>("Music").sprite.name);
        Assert.False(SoundManager.Instance.soundBackgroundMenu.isPlaying);
        Game.Command("send SoundManager SoundClickPlay");
        Assert.False(SoundManager.Instance.soundClick.isPlaying);
        // The next start should read soundOnOff 0 back and keep the menu music off.
        NewGame(dataPath);
        Assert.Equal(0, SoundManager.Instance.soundOnOff);
        Assert.False(SoundManager.Instance.soundBackgroundMenu.isPlaying);
    }

    [Fact]
    public void LogoIsDrawnOnTheUiLayerAtOrderOne()
    {
        NewGame();
        Assert.Contains("Logo: UI layer, order 1", Game.Screen());
    }
}
