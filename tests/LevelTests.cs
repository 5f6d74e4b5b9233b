using System;
using System.Linq;
using BetterPlayerPrefs;
using DiscordPresence;
using Noun;
using RalviFen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Mode = Noun.NounFlecheMap.LevelsMode;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// Read on each use because every reload of the level scene replaces the manager.
    /// </summary>
    static NounLevelManager M => Camera.main.GetComponent<NounLevelManager>();

    static void Play(Mode mode, int index)
    {
        // The map reads the mode when it opens, so the mode is set first.
        NounFlecheMap.Mode = mode;
        Open("NounLevelsMap");
        Click("Level" + index);
        RunUntilScene("NounLevel");
    }

    /// <summary>Moves the slider right until id is at its centre, then takes a card of it.</summary>
    static DragCard Card(string id)
    {
        for (var moves = 0; M.GetCurrentSliderHieroglyphic() != id; moves++)
        {
            // Stops after 20 moves, so an id missing from the slider fails instead of looping
            // forever.
            Assert.True(moves < 20);
            Click(M.cRight);
            // 0.5 s lets the slide finish before the centre is read again.
            Run(0.5f);
        }
        Click(M.cPrim);
        return M.Cards.Last();
    }

    static void Drop(DragCard card, DragSlot slot)
    {
        // The delta is the slot's position minus the card's, so one OnDrag lands the card exactly
        // on the slot.
        var drag = new PointerEventData { pointerDrag = card.gameObject, delta = slot.GetComponent<RectTransform>().anchoredPosition - card.GetComponent<RectTransform>().anchoredPosition };
        card.OnBeginDrag(drag);
        // The card must stop blocking raycasts while dragged, or the slot under it would never get
        // the drop.
        Assert.False(card.GetComponent<CanvasGroup>().blocksRaycasts);
        card.OnDrag(drag);
        Assert.Equal(slot.GetComponent<RectTransform>().anchoredPosition, card.GetComponent<RectTransform>().anchoredPosition);
        // OnDrop comes before OnEndDrag, as in Unity's own event order.
        slot.OnDrop(drag);
        card.OnEndDrag(drag);
    }

    static void Match(string id)
    {
        Click(Object.FindObjectsOfType<PairHieroglyphic>().First(p => p.id == id).gameObject);
        Click(Object.FindObjectsOfType<PairText>().First(p => p.id == id).gameObject);
    }

    static void MatchAll()
    {
        // The ids are copied first: matched objects are deactivated, and FindObjectsOfType skips
        // inactive ones.
        foreach (var id in Object.FindObjectsOfType<PairHieroglyphic>().Select(p => p.id).ToList()) Match(id);
        Run(0.2f);
    }

    [Fact]
    public void DailyPlayOpensTheCachedLevels()
    {
        Boot();
        Click("PlayDaily");
        // Before the first sync there is no cached daily level, so playing it leads to the error
        // scene.
        RunUntilScene("Error");
        Assert.Equal("Can't load the daily level because of a network error or a problem with Talmero's server, please retry later", Find<Text>("ErrorText").text);

        Open("Mainmenu");
        Run(10, () => Logged("Sync daily level !"));
        Click("PlayDaily");
        RunUntilScene("NounLevel");
        Assert.Equal(("Daily 2026", "Playing Daily level "), (PresenceManager.Last.details, PresenceManager.Last.state));

        // Premium accounts get a map of daily levels; only two exist, so the third button is
        // hidden.
        Server.SetPremium(SignIn());
        Open("Mainmenu");
        Run(20, () => Logged("Sync premium levels !"));
        Click("PlayDaily");
        RunUntilScene("NounLevelsMap");
        Assert.Equal(new[] { "1", "2" }, new[] { "Level0", "Level1" }.Select(b => Label(b).text));
        Assert.Equal(0, Find<CanvasGroup>("Level2").alpha);
        Click("Level1");
        RunUntilScene("NounLevel");
        // Daily levels carry index -1.
        Assert.Equal(("Daily 2", -1), (NounLevelManager.GetCurrentLevel().Name, NounLevelManager.CurrentIndex));
        MatchAll();
        Open("NounLevelsMap");
        ColorUtility.TryParseHtmlString("#ECD45A", out var lit);
        // Skip(1) passes over the label child; a win with no wrong try lights every star.
        Assert.All(Find("Level1").transform.Cast<Transform>().Skip(1), star => Assert.Equal(lit, star.GetComponent<Image>().color));
    }

    [Fact]
    public void MapShowsLevelsStarsLocksAndPages()
    {
        // Set before Boot: two stars on level 1, and level 2 unlocked.
        Prefs.Set("stars-0", 2);
        Prefs.Set("isPlayable-1", 1);
        Boot();
        Click("PlayClassic");
        RunUntilScene("NounLevelsMap");
        // Labels count from 1, and a page holds 15 buttons.
        Assert.Equal(new[] { "1", "2", "15" }, new[] { 0, 1, 14 }.Select(i => Label("Level" + i).text));
        Assert.Equal(new[] { true, true, false }, new[] { 0, 1, 2 }.Select(i => Find<Button>("Level" + i).interactable));
        ColorUtility.TryParseHtmlString("#ECD45A", out var lit);
        // Child 0 is the label, so star i is child i + 1.
        Assert.Equal(new[] { true, true, false }, new[] { 0, 1, 2 }.Select(i => Find("Level0").transform.GetChild(i + 1).GetComponent<Image>().color.Equals(lit)));
        // The Left arrow is hidden on the first page, and Right is hidden on the last.
        Assert.Equal((0f, 1f), (Find<Image>("Left").color.a, Find<Image>("Right").color.a));

        Click("Right");
        // Page two starts at 16 and holds one level, so Level1 is hidden and locked.
        Assert.Equal(("16", 1f, 0f), (Label("Level0").text, Find<CanvasGroup>("Level0").alpha, Find<CanvasGroup>("Level1").alpha));
        Assert.False(Find<Button>("Level1").interactable);
        Assert.Equal((1f, 0f), (Find<Image>("Left").color.a, Find<Image>("Right").color.a));
        Click("Left");
        Click("Right");
        Prefs.Set("Premium", true);
        // The map reopens on the page last shown; premium unlocks levels that are otherwise
        // locked.
        Open("NounLevelsMap");
        Assert.Equal("16", Label("Level0").text);
        Assert.True(Find<Button>("Level0").interactable);
        Click("Left");
        Assert.True(Find<Button>("Level5").interactable);
        // Going back to page 0 stores 0 under LastPage.
        Assert.Equal(0, Prefs.Get("LastPage", -1, true));

        Click("Level1");
        RunUntilScene("NounLevel");
        Assert.Equal(("Level 2", 1), (NounLevelManager.GetCurrentLevel().Name, NounLevelManager.CurrentIndex));
        Assert.Equal(("Level 2", "Playing Classic"), (PresenceManager.Last.details, PresenceManager.Last.state));

        NounFlecheMap.Mode = Mode.PairMatch;
        Open("NounLevelsMap");
        // The pair-match map has three levels.
        Assert.Equal(new[] { 1f, 1f, 1f, 0f }, Enumerable.Range(0, 4).Select(i => Find<CanvasGroup>("Level" + i).alpha));
    }

    [Fact]
    public void SliderLevelChecksTheCardsOnSubmit()
    {
        Boot();
        Play(Mode.Campagne, 0);
        // All three words are shown to memorise, but only two get slots; "water" is a fixed case.
        Assert.Equal(new[] { "bread", "water", "eat" }, Find("ToMemorize").transform.Cast<Transform>().Select(c => c.GetChild(0).GetComponent<Text>().text));
        Assert.Equal(new[] { "bread", "eat" }, M.Slots.Select(s => s.id));
        var water = Object.FindObjectOfType<FixedCase>();
        Assert.Equal(Hieroglyphic.LoadByID("water").LoadSprite(), water.transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal("Fill in the gaps with hieroglyphics", M.task.text);

        var first = M.GetCurrentSliderHieroglyphic();
        var centre = M.cPrim;
        Click(M.cRight);
        Run(0.5f);
        Assert.NotEqual(first, M.GetCurrentSliderHieroglyphic());
        // After a move right, the old centre card sits at x = -200; moving left brings the same
        // object back to the centre.
        Assert.Equal(-200, centre.transform.position.x, 3);
        Click(M.cLeft);
        Run(0.5f);
        Assert.Equal(first, M.GetCurrentSliderHieroglyphic());
        Assert.Same(centre, M.cPrim);

        var wrong = Card("bread");
        Assert.Equal(Hieroglyphic.LoadByID("bread").LoadSprite(), wrong.transform.GetChild(0).GetComponent<Image>().sprite);
        Drop(wrong, M.Slots[1]);
        Assert.False(M.Slots[1].IsCorrect());
        Click("Submit");
        Assert.True(Find<AudioSource>("Warning").isPlaying);
        Assert.NotNull(Find("Toast"));
        Run(0.3f);
        // 0.3 s after a wrong submit, every card is gone. A destroyed Unity object compares equal
        // to null.
        Assert.Empty(M.Cards);
        Assert.True(wrong == null);
        // The try is stored under the level's name.
        Assert.Equal(1, Prefs.Get("Level 1-tries", 0, true));

        Drop(Card("bread"), M.Slots[0]);
        Drop(Card("eat"), M.Slots[1]);
        Click("Submit");
        Assert.NotNull(Find("WinPanel"));
        // One wrong and one right submit make two tries.
        Assert.Equal("Tries : 2", Label("Moves").text);
    }

    [Fact]
    public void PairMatchLevelPairsEachHieroglyphWithItsText()
    {
        Boot();
        Play(Mode.PairMatch, 0);
        Assert.Equal(new[] { "house", "stone", "sun" }, Object.FindObjectsOfType<PairText>().Select(t => t.transform.GetChild(0).GetComponent<Text>().text).OrderBy(t => t));
        var stone = Object.FindObjectsOfType<PairHieroglyphic>().First(p => p.id == "stone");
        Assert.Equal(Hieroglyphic.LoadByID("stone").LoadSprite(), stone.transform.GetChild(0).GetComponent<Image>().sprite);
        Click(stone.gameObject);
        Assert.Equal("highlighted", stone.GetComponent<Image>().sprite.name);
        Click(Object.FindObjectsOfType<PairText>().First(p => p.id == "sun").gameObject);
        // A wrong pair counts a try and shows the "wrong" sprite; after 0.5 s both the sprite and
        // the selection are reset.
        Assert.Equal((1, "wrong"), (M.tries, stone.GetComponent<Image>().sprite.name));
        Assert.True(Find<AudioSource>("Warning").isPlaying);
        Run(0.5f);
        Assert.Equal("normal", stone.GetComponent<Image>().sprite.name);
        Assert.Null(PairHieroglyphic.Current);

        Match("stone");
        Assert.False(stone.gameObject.activeSelf);
        Assert.Null(Find("WinPanel"));

        // A card still selected when the level reloads goes with its scene.
        Click(Object.FindObjectsOfType<PairText>().First(p => p.id == "sun").gameObject);
        Click("Return");
        Click("Replay");
        // Replay rebuilds the scene, so the objects are found again.
        stone = Object.FindObjectsOfType<PairHieroglyphic>().First(p => p.id == "stone");
        Click(stone.gameObject);
        Assert.Equal("highlighted", stone.GetComponent<Image>().sprite.name);
        Click("Return");
        Click("Replay");
        var sun = Object.FindObjectsOfType<PairText>().First(p => p.id == "sun");
        Click(sun.gameObject);
        Assert.Equal("highlighted", sun.GetComponent<Image>().sprite.name);
        // Picking the text before the hieroglyph matches too.
        Click(Object.FindObjectsOfType<PairHieroglyphic>().First(p => p.id == "sun").gameObject);
        MatchAll();
        Assert.NotNull(Find("WinPanel"));
        Assert.False(NounLevelManager.IsPlaying);
    }

    [Fact]
    public void WinScoresPaysAndUnlocks()
    {
        Boot();
        var pseudo = SignIn();
        Play(Mode.PairMatch, 0);
        Run(3);
        MatchAll();
        var time = Timer.Time;
        // The time is a whole number of seconds. At 3 s: (int)(200 - 2) = 198, times 240 / 20 =
        // 12, gives 2376. 2376 / 128 * 1.6 = 29.7, which rounds to 30 coins.
        var score = (int)(200f - 40f * time / 60) * (240 / 20);
        var coins = Convert.ToInt32(score / 128d * 1.6);
        Assert.Equal((score, coins), (Prefs.Get("bestScore-Pair Match 1", 0), Prefs.Get("Coins", 0)));
        // The time label uses the letter O wherever a zero would appear.
        Assert.Equal(new[] { $"Time : {time / 60:D2}:{time % 60:D2}".Replace("0", "O"), "Tries : 0", $"Score : {score}", $"+ {coins} Coins !", "Best score !" },
            new[] { "Time", "Moves", "Score", "CoinsText", "BestScore" }.Select(n => Label(n).text));
        Assert.All(new[] { "Star2", "Star3" }, s => Assert.Same(TextureCache.Current.EtoilePleine, Find<Image>(s).sprite));
        Assert.Equal((3, 1, 3), (Prefs.Get("starsPM-0", 0), Prefs.Get("isPlayablePM-1", 0), Prefs.Get("total-stars", 0)));
        var scores = new UserScoreboard();
        // The score upload happens in the background, so the scoreboard is polled.
        Run(5, () =>
        {
            Await(scores.Get(ApiMode.Release, Prefs.Get("UserID", 0)));
            return scores.Result.Count > 0;
        });
        Assert.Equal(("Pair Match 1", score, 3), (scores.Result[0].Level, scores.Result[0].Score, scores.Result[0].Stars));

        // A replay pays less, a premium account a quarter more; over 30 s or a try loses the third star.
        Server.SetPremium(pseudo);
        Run(15, () => Prefs.Get("Premium", false));
        Click("Replay");
        Run(0.1f);
        Click(Object.FindObjectsOfType<PairHieroglyphic>().First(p => p.id == "stone").gameObject);
        Click(Object.FindObjectsOfType<PairText>().First(p => p.id == "sun").gameObject);
        // 40 s in 0.5 s steps, plus the wrong try, costs the third star. At 41 s: (int)172.67 =
        // 172, times 239 / 20 = 11, gives 1892; * 0.8 = 11.8 → 12 coins, and * 1.25 = 15 coins for
        // premium.
        EngineHost.Run(40, dt: 0.5f);
        MatchAll();
        var replay = (int)(200f - 40f * Timer.Time / 60) * (239 / 20);
        Assert.Equal(coins + (int)Math.Round(Convert.ToInt32(replay / 128d * .8) * 1.25), Prefs.Get("Coins", 0));
        Assert.Same(TextureCache.Current.EtoilePleine, Find<Image>("Star2").sprite);
        Assert.NotSame(TextureCache.Current.EtoilePleine, Find<Image>("Star3").sprite);
        // A lower score leaves the best score and the stored stars as they were, and shows no
        // best-score text.
        Assert.Equal(("", 3, score), (Label("BestScore").text, Prefs.Get("starsPM-0", 0), Prefs.Get("bestScore-Pair Match 1", 0)));

        Click("Replay");
        // At 300 s the formula reaches 0 (200 - 40 * 300 / 60); past that, the game shows 0 and
        // pays nothing.
        EngineHost.Run(305, dt: 0.5f);
        var before = Prefs.Get("Coins", 0);
        MatchAll();
        Assert.Equal(("Score : 0", before), (Label("Score").text, Prefs.Get("Coins", 0)));

        // A first clear whose score can't be sent waits in the pending queue.
        Prefs.Set("AccountToken", "revoked", true);
        Play(Mode.PairMatch, 1);
        MatchAll();
        Run(1);
        Assert.Equal("Pair Match 2", Assert.Single(Prefs.Get<System.Collections.Generic.List<ScoreBoardElement>>("cache_toPushToScoreboard", null, true)).Level);

        // A replay with more stars raises the level's stars, and total-stars only by those gained.
        var total = Prefs.Get("total-stars", 0);
        Play(Mode.PairMatch, 2);
        EngineHost.Run(40, dt: 0.5f);
        MatchAll();
        Click("Replay");
        MatchAll();
        // The slow first clear gains fewer stars and the fast replay reaches 3, so total-stars
        // rises by 3 in all.
        Assert.Equal((3, total + 3), (Prefs.Get("starsPM-2", 0), Prefs.Get("total-stars", 0)));
    }

    [Fact]
    public void LevelFlowPausesSkipsAndMovesOn()
    {
        // 170 coins cover two skips at 80 each, leaving 90 and then 10.
        Prefs.Set("Coins", 170);
        Boot();
        Play(Mode.Campagne, 0);
        // Slightly over 2 s, so the timer shows 00:02.
        Run(2.05f);
        Assert.Equal("00:02", Find<Text>("Timer").text);
        EngineHost.Press(KeyCode.Escape);
        Run(0.3f);
        Assert.False(Timer.IsCounting);
        Assert.Equal(1f, Find<CanvasGroup>("PausePanel").alpha);
        Click("Continue");
        Run(0.3f);
        Assert.True(Timer.IsCounting);
        Assert.Null(Find("PausePanel"));
        Click("Return");
        Run(0.1f);
        Assert.Equal((false, 1f), (Timer.IsCounting, Find<CanvasGroup>("Skip").alpha));
        Click("Skip");
        Run(0.3f);
        Assert.Equal(("Level 2", 1, 90), (NounLevelManager.GetCurrentLevel().Name, Prefs.Get("isPlayable-1", 0), Prefs.Get("Coins", 0)));

        // On a pair-match level, skip unlocks and opens the next pair-match level.
        Play(Mode.PairMatch, 0);
        Click("Return");
        Click("Skip");
        Run(0.3f);
        Assert.Equal(("Pair Match 2", 1, 10), (NounLevelManager.GetCurrentLevel().Name, Prefs.Get("isPlayablePM-1", 0), Prefs.Get("Coins", 0)));
        Click("Return");
        Run(0.1f);
        // With 10 coins the Skip button stays hidden.
        Assert.Equal(0f, Find<CanvasGroup>("Skip").alpha);
        Prefs.Set("isPlayablePM-2", 1);
        Click("Replay");
        Run(0.1f);
        Click("Return");
        // Skip is not shown at all when the next level is already unlocked.
        Assert.Null(Find("Skip"));

        MatchAll();
        Click("NextLevel");
        Run(0.1f);
        Assert.Equal(("Pair Match 3", 2), (NounLevelManager.GetCurrentLevel().Name, WinMenu.PlayIndex));
        MatchAll();
        // The last pair-match level has no NextLevel button.
        Assert.Null(Find("NextLevel"));
        Click("Replay");
        Assert.Equal("Pair Match 3", NounLevelManager.GetCurrentLevel().Name);
        MatchAll();
        Click("Play");
        RunUntilScene("PlayModes");
        // Leaving through Play after Pair Match 3 leaves PlayIndex at 3.
        Assert.Equal(3, WinMenu.PlayIndex);

        NounLevelManager.SetNextlevel(null);
        Open("NounLevel");
        RunUntilScene("Error");
        Assert.Equal("Trying to load a null Solrarix level", Find<Text>("ErrorText").text);
        var tooNew = NounCampagne.Levels[0];
        // A minimum version above the app's makes the level load as incompatible.
        tooNew.MinimumVersion = Tuple.Create(13, "Noun");
        NounLevelManager.SetNextlevel(tooNew, 0);
        Open("NounLevel");
        RunUntilScene("Error");
        Assert.Equal("Trying to load an incompatible Solrarix level\nPlease update the application", Find<Text>("ErrorText").text);
    }

    [Fact]
    public void HintsSpendTheirStoredCounts()
    {
        Prefs.Set("HintCount-TextHint", 1);
        // Owning every hieroglyph fills the slider with decoys besides the level's own symbols.
        Prefs.Set("owned-hieroglyphics", Hieroglyphic.LoadHieroglyphics().Select(h => h.ID).ToList());
        Boot();
        Play(Mode.Campagne, 0);
        Click("OneCase");
        // One OneCase use fills exactly one slot correctly. The button is then disabled, so the
        // second click changes nothing.
        Assert.Single(M.Slots, s => s.IsCorrect());
        Click("OneCase");
        Assert.Equal((2, false), (Prefs.Get("HintCount-OneCase", 0), Find<Button>("OneCase").interactable));

        Click("ShowText");
        Assert.All(M.Slots, s => Assert.True(s.transform.GetChild(0).gameObject.activeSelf));
        Assert.Equal((0, false), (Prefs.Get("HintCount-TextHint", 1), Find<Button>("ShowText").interactable));

        // Cleaning drops the five decoys: the slider then turns over the level's three symbols.
        Click("CleanCards");
        Assert.Equal((2, false), (Prefs.Get("HintCount-CleanCards", 0), Find<Button>("CleanCards").interactable));
        var seen = Enumerable.Range(0, 3).Select(_ =>
        {
            var id = M.GetCurrentSliderHieroglyphic();
            Click(M.cRight);
            Run(0.5f);
            return id;
        }).ToList();
        Assert.Equal(new[] { "bread", "eat", "water" }, seen.OrderBy(id => id));
        // Three moves bring the slider back to its first symbol.
        Assert.Equal(seen[0], M.GetCurrentSliderHieroglyphic());
        Click("Return");
        Click("Replay");
        // A TextHint count of 0 keeps ShowText disabled after a replay.
        Assert.False(Find<Button>("ShowText").interactable);

        Play(Mode.PairMatch, 0);
        // Pair-match levels have no CleanCards or ShowText hints.
        Assert.Equal((null, null), (Find("CleanCards"), Find("ShowText")));
        Click("OneCase");
        // On a pair-match level, OneCase removes a whole pair, taking it from 3 to 2.
        Assert.Equal((2, 2, 1), (Object.FindObjectsOfType<PairHieroglyphic>().Length, Object.FindObjectsOfType<PairText>().Length, Prefs.Get("HintCount-OneCase", 0)));
        // A hint that takes the last pair wins the level, as a match does.
        Match(Object.FindObjectsOfType<PairHieroglyphic>().First().id);
        Click("OneCase");
        Assert.NotNull(Find("WinPanel"));
    }

    [Fact]
    public void TutorialsFollowThePlayerUntilTheLevelHasABestScore()
    {
        Boot();
        Play(Mode.Campagne, 0);
        Assert.NotNull(Find("TutoLevel1(Clone)"));
        Card("bread");
        Run(0.5f);
        // Taking a card moves the tutorial past panels 4 and 5.
        Assert.Equal((null, null), (Find("Panel4"), Find("Panel5")));
        Assert.NotNull(Find("Panel6"));

        Play(Mode.PairMatch, 0);
        Assert.NotNull(Find("Arrows(Clone)"));
        Match("stone");
        Run(1);
        Assert.Equal((null, null), (Find("Panel2"), Find("Arrows(Clone)")));
        Assert.NotNull(Find("Panel3"));

        NounLevelManager.SetNextlevel(NounCampagne.Levels[4], 4);
        Open("NounLevel");
        Assert.NotNull(Find("TutoLevel5(Clone)"));
        // A stored best score for Level 1 stops its tutorial.
        Prefs.Set("bestScore-Level 1", 10);
        NounLevelManager.SetNextlevel(NounCampagne.Levels[0], 0);
        Open("NounLevel");
        Assert.Null(Find("TutoLevel1(Clone)"));
    }

    [Fact]
    public void PresenceNamesTheKindOfLevel()
    {
        Boot();
        Play(Mode.Campagne, 0);
        // A "Random" name is shown as a random level; any other name, with or without "-CUSTOM",
        // is shown as Custom.
        foreach (var (name, state) in new[] { ("Random 3", "Playing Random "), ("Mine-CUSTOM", "Playing Custom"), ("Other", "Playing Custom") })
        {
            // A JSON round trip gives a copy, so renaming it leaves the campaign level unchanged.
            var level = Newtonsoft.Json.JsonConvert.DeserializeObject<SolrarixLevel>(Newtonsoft.Json.JsonConvert.SerializeObject(NounCampagne.Levels[0]));
            level.Name = level.DisplayName = name;
            NounLevelManager.SetNextlevel(level);
            Open("NounLevel");
            Assert.Equal((name, state), (PresenceManager.Last.details, PresenceManager.Last.state));
        }
    }
}
