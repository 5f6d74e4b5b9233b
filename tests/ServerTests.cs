using System.Collections.Generic;
using System.Linq;
using BetterPlayerPrefs;
using DiscordPresence;
using Newtonsoft.Json.Linq;
using Noun;
using RalviFen;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServerTests : GameTest
{
    /// <summary>
    /// Fetches the prefs JSON stored on the server, waiting for the request to finish.
    /// </summary>
    static string ServerPrefs()
    {
        var getter = new PlayerPrefsGetter();
        Await(getter.Get(ApiMode.Release));
        return getter.Result;
    }

    [Fact]
    public void SyncSeedsPushesAndPullsThePrefs()
    {
        Boot();
        var pseudo = SignIn();
        Prefs.Set("Coins", 10);
        // Sync runs on a timer. Allow up to 15 s for the server copy to match the local one.
        Run(15, () => ServerPrefs() == Prefs.GetAllAsJson());
        Assert.Contains("\"Coins\":10", ServerPrefs());

        Prefs.Set("Coins", 30);
        Run(15, () => ServerPrefs() == Prefs.GetAllAsJson());
        Assert.Contains("\"Coins\":30", ServerPrefs());

        var other = JObject.Parse(ServerPrefs());
        other["Coins"] = 99;
        // A change made on the server is pulled into the local prefs and shown in the coin label.
        Await(new PlayerPrefsSetter().Post(ApiMode.Release, other.ToString()));
        Run(10, () => Prefs.Get("Coins", 0) == 99);
        Assert.Equal("99", Label("Coins").text);

        Server.SetPremium(pseudo);
        Run(10, () => Prefs.Get("Premium", false));
        Assert.True(Prefs.Get("Premium", false));

        // A status whose hash doesn't match this account's is not taken.
        Prefs.Set("Premium", false);
        Prefs.Set("Pseudo", "intruder");
        Run(12);
        Assert.False(Prefs.Get("Premium", false));
    }

    [Fact]
    public void NoAccountMeansNoPremium()
    {
        Prefs.Set("Premium", true);
        // A stored Premium without a signed-in account is cleared soon after boot.
        Boot(4.5f);
        Assert.False(Prefs.Get("Premium", false));
    }

    [Fact]
    public void PendingScoresArePushedInOrderOutsideLevels()
    {
        var scores = new List<ScoreBoardElement> { new() { Level = "Level 1", Score = 5, Stars = 1 } };
        Prefs.Set("cache_toPushToScoreboard", scores, true);
        Boot();
        SignIn();
        var server = System.Environment.GetEnvironmentVariable("UNITY_STUB_SERVER");
        // Pointing at a free port makes the push fail, so the first score stays queued.
        System.Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", "http://127.0.0.1:" + FreePort());
        Run(8);
        // Queued while the sync already holds the first one, as a win does.
        scores.Add(new() { Level = "Level 2", Score = 7, Stars = 2 });
        Prefs.Set("cache_toPushToScoreboard", scores, true);
        System.Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", server);
        Assert.Equal(2, Prefs.Get<List<ScoreBoardElement>>("cache_toPushToScoreboard", null, true).Count);
        // No push happens while a level is playing, so the server list stays empty.
        NounLevelManager.IsPlaying = true;
        Run(8);
        var pushed = new UserScoreboard();
        Await(pushed.Get(ApiMode.Release, Prefs.Get("UserID", 0)));
        Assert.Empty(pushed.Result);

        NounLevelManager.IsPlaying = false;
        // Once out of the level the queue drains, and the server keeps the queue order.
        Run(10, () => Prefs.Get<List<ScoreBoardElement>>("cache_toPushToScoreboard", null, true).Count == 0);
        Await(pushed.Get(ApiMode.Release, Prefs.Get("UserID", 0)));
        Assert.Equal(new[] { "Level 1", "Level 2" }, pushed.Result.Select(s => s.Level));
    }

    [Fact]
    public void UserScoreboardListsAUsersScores()
    {
        Boot();
        SignIn();
        Await(new ScoreboardPush().Post(ApiMode.Release, new ScoreBoardElement { Level = "Level 3", Score = 40, Stars = 3 }));
        var scores = new UserScoreboard();
        Await(scores.Get(ApiMode.Release, Prefs.Get("UserID", 0)));
        Assert.Equal(("Level 3", 40, 3, Prefs.Get<string>("Pseudo")), (scores.Result[0].Level, scores.Result[0].Score, scores.Result[0].Stars, scores.Result[0].Pseudo));
    }

    [Fact]
    public void LevelScoreboardListsOneRowPerPlayer()
    {
        Boot();
        Click("PlayClassic");
        RunUntilScene("NounLevelsMap");
        Click("Level0");
        RunUntilScene("NounLevel");
        Click("ShowScoreboard");
        RunUntilScene("Login");

        var first = SignIn();
        Await(new ScoreboardPush().Post(ApiMode.Release, new ScoreBoardElement { Level = "Level 1", Score = 10 }));
        // A lower second score for the same player must not add a row or replace the 10.
        Await(new ScoreboardPush().Post(ApiMode.Release, new ScoreBoardElement { Level = "Level 1", Score = 4 }));
        var second = SignIn();
        Await(new ScoreboardPush().Post(ApiMode.Release, new ScoreBoardElement { Level = "Level 1", Score = 20 }));
        NounLevelManager.SetNextlevel(NounCampagne.Levels[0], 0);
        Open("NounLevel");
        Click("ShowScoreboard");
        Run(5, () => Find("Row1") != null);
        var rows = new[] { "Row0", "Row1" }.Select(r => Find(r).transform).ToArray();
        Assert.Equal(new[] { (second, "20"), (first, "10") }, rows.Select(r => (r.GetChild(1).GetComponent<Text>().text, r.GetChild(2).GetComponent<Text>().text)));
        Assert.Null(Find("Row2"));
        // Avatars load after the rows appear, so wait for the sprite.
        Run(2, () => rows[1].GetChild(0).GetComponent<Image>().sprite != null);
        Assert.NotNull(rows[1].GetChild(0).GetComponent<Image>().sprite);
        EngineHost.Press(KeyCode.Escape);
        Run(0.1f);
        // Escape closes the leaderboard and fires AnyCanvasReturn.
        Assert.Null(Find("Leaderboard"));
        Assert.True(AnyCanvasReturn.Activated);
    }

    [Fact]
    public void UpdatePanelShowsForANewerVersionOutsideLevels()
    {
        var server = System.Environment.GetEnvironmentVariable("UNITY_STUB_SERVER");
        System.Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", new StandInServer("2.0.0").Start(FreePort()));
        try
        {
            Example.Scenes.Boot();
            SceneManager.LoadScene("NounLevelsMap");
            EngineHost.Run(1, realTime: true);
            Assert.Equal("NounLevelsMap", EngineHost.ActiveScene.name);
            // No update panel appears while on the levels map, only after reaching Mainmenu.
            Assert.Null(Find("UpdatePanel(Clone)"));
            Open("Mainmenu");
            Run(5, () => Find("UpdatePanel(Clone)") != null);
            Assert.NotNull(Find("UpdatePanel(Clone)"));
            Click("UPDATE");
            Assert.True(Logged("OpenURL https://studio.example/game"));
            Click("IGNORE");
            Run(0.5f);
            Assert.Null(Find("UpdatePanel(Clone)"));
        }
        finally
        {
            // Restored so later tests reach the default server.
            System.Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", server);
        }
    }

    [Fact]
    public void SameVersionShowsNoUpdate()
    {
        Boot(3);
        Assert.Null(Find("UpdatePanel(Clone)"));
        // Errors that mention BackgroundImage are tolerated here.
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") && !l.Contains("BackgroundImage"));
    }
}
