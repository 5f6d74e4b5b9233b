using System.Collections.Generic;
using System.Linq;
using BetterPlayerPrefs;
using DranoNex;
using Newtonsoft.Json;
using Noun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ScreenTests : GameTest
{
    [Fact]
    public void MainMenuButtonsOpenTheirScreens()
    {
        Boot(0.5f);
        Click("PlayPairMatch");
        RunUntilScene("NounLevelsMap");
        Assert.Equal(NounFlecheMap.LevelsMode.PairMatch, NounFlecheMap.Mode);
        // PlayPairMatch set PairMatch mode above. PlayClassic runs last so the map mode ends as
        // Campagne.
        foreach (var (button, scene) in new[] { ("Play", "PlayModes"), ("About", "About"), ("Obvitor", "ObvitorPage"), ("ChangeLanguage", "LanguageChanger"), ("Dictionnary", "Dictionnary"), ("TalmeroAccount", "Login"), ("PlayClassic", "NounLevelsMap") })
        {
            Open("Mainmenu");
            Click(button);
            RunUntilScene(scene);
        }
        Assert.Equal(NounFlecheMap.LevelsMode.Campagne, NounFlecheMap.Mode);
        Open("Mainmenu");
        Click("Docs");
        // The docs button is checked through the OpenURL line the test host logs, not through a
        // browser.
        Assert.True(Logged("OpenURL https://docs.solrarix.example/solrarix"));
    }

    [Fact]
    public void DictionaryPagesRoundTheOwnedVisibleHieroglyphs()
    {
        Boot();
        Open("Dictionnary");
        Assert.Equal(new[] { "bread", "water", "eat" }, new[] { "Card0", "Card1", "Card2" }.Select(n => Label(n).text));
        Click("Previous");
        // Previous moves the three-card window back by one and wraps round, so stone comes in
        // front of bread.
        Assert.Equal(new[] { "stone", "bread", "water" }, new[] { "Card0", "Card1", "Card2" }.Select(n => Label(n).text));
        Assert.Equal(Hieroglyphic.LoadByID("stone").LoadSprite(), Find("Card0").transform.GetChild(1).GetComponent<Image>().sprite);

        // The language is a local pref, so it passes the true flag.
        Prefs.Set("Language", "german", true);
        Prefs.Set("owned-hieroglyphics", new List<string> { "reed", "sun", "eye" });
        Open("Dictionnary");
        // The expected labels leave reed out and wrap the two remaining entries round to fill
        // three cards.
        Assert.Equal(new[] { "Auge", "Sonne", "Auge" }, new[] { "Card0", "Card1", "Card2" }.Select(n => Label(n).text));
    }

    [Fact]
    public void ShopSellsHintsAndMusic()
    {
        // 160 coins: the 50-coin hint leaves 110, the 100-coin Track1 leaves 10, and the 100-coin
        // Track2 then fails.
        Prefs.Set("Coins", 160);
        Boot();
        Open("ObvitorPage");
        // With no stored count the shop shows 3. One purchase stores and shows 4.
        Assert.Equal("3", Find<Text>("Owned").text);
        Click("Buy");
        Assert.Equal(("4", "110", 4), (Find<Text>("Owned").text, Label("Coins").text, Prefs.Get("HintCount-OneCase", 0)));
        Assert.Equal(new[] { "Enabled", "100", "100" }, new[] { "Track0", "Track1", "Track2" }.Select(n => Label(n).text));
        Click("Track1");
        Assert.Equal(new[] { "Owned", "Enabled", "100" }, new[] { "Track0", "Track1", "Track2" }.Select(n => Label(n).text));
        Assert.Equal((1, true, "10"), (Prefs.Get("ActualMusic", 0), Prefs.Get("OwnsMusic-1", false), Label("Coins").text));
        Click("Track2");
        Click("Buy");
        Assert.NotNull(Find("NotEnough"));
        // A failed purchase changes neither the selected music nor the hint count.
        Assert.Equal((1, "4"), (Prefs.Get("ActualMusic", 0), Find<Text>("Owned").text));

        // Child 1 is the Skinimage button, which plays a preview of that track's clip.
        Click(Find("Track2").transform.GetChild(1).gameObject);
        Assert.Equal((TextureCache.Current.Musics[2], true), (Find<AudioSource>("Preview").clip, Find<AudioSource>("Preview").isPlaying));
        Click("PreviousTrack");
        // PreviousTrack wraps the first shown track round to index 5, the last of the six musics.
        Assert.Equal(new[] { "100", "Owned", "Enabled" }, new[] { "Track0", "Track1", "Track2" }.Select(n => Label(n).text));
        Assert.Same(TextureCache.Current.MusicsIcons[5], Find("Track0").transform.GetChild(1).GetComponent<Image>().sprite);

        Click("MusicsTab");
        // A tab disables its own button, enables the other, and removes the other tab's content.
        Assert.Equal((false, true, false), (Find<Button>("MusicsTab").interactable, Find<Button>("HintsTab").interactable, Find("HintsTabContent") != null));
        Click("CloseHint");
        // The hint panel goes away only after some time has run, not on the click itself.
        Run(0.5f);
        Assert.Null(Find("HintPanel"));
    }

    [Fact]
    public void LanguagesSwitchTheTranslations()
    {
        Boot();
        Open("LanguageChanger");
        Assert.Equal((true, "on"), (Find<RadioButton>("english").isOn, Find<Image>("english").sprite.name));
        Assert.Equal("Level 3", Find<Text>("Label").text);
        Click("french");
        Run(0.2f);
        Assert.Equal(("french", "french"), (Prefs.Get<string>("Language", null, true), Translator.Current.Language));
        Assert.Equal((true, false), (Find<RadioButton>("french").isOn, Find<RadioButton>("english").isOn));
        // Fixed carries the AntiTranslate tag, so it keeps its English text.
        Assert.Equal(("Niveau 3", "Level 3"), (Find<Text>("Label").text, Find<Text>("Fixed").text));

        Click("arabic");
        Run(0.2f);
        // Arabic also changes the alignment, which the scene sets to MiddleCenter.
        Assert.Equal((" 3 مستوى ", TextAnchor.UpperCenter), (Find<Text>("Label").text, Find<Text>("Label").alignment));
        // The error text is queued before its scene opens, and it is translated when shown.
        ErrorText.SetNextErrorText("Invalid Email");
        Open("Error");
        Assert.Equal("بريد إلكتروني غير صالح", Find<Text>("ErrorText").text);
    }

    [Fact]
    public void DevModeOpensTheDeveloperScreens()
    {
        Boot();
        Open("About");
        // Fifteen taps turn dev mode on. The same fifteen taps further down turn it off again.
        for (var tap = 0; tap < 15; tap++) Click("DevSwitch");
        Assert.True(Prefs.Get("DevMode", false, true));
        Assert.Equal(("5", true), (Find<AudioSource>("DevSwitch").clip.name, Find<AudioSource>("DevSwitch").isPlaying));
        Open("Mainmenu");
        Click("DevMenu");
        RunUntilScene("DevMenu");
        Click("AppInfo");
        RunUntilScene("AppInfo");
        var info = Find<Text>("AppInfo").text;
        Assert.All(new[] { "Name : Solrarix", "Version : 1.0.0", "Backgrounds count : 1", "Musics count : 6", "Game License : Free" }, line => Assert.Contains(line, info));

        Open("ResourceViewer");
        Type("Path", "Hieroglyphs/eye");
        Click("View");
        Type("Path", "Hieroglyphs/none");
        // An unknown path leaves the last loaded sprite in place.
        Click("View");
        Assert.Equal(Hieroglyphic.LoadByID("eye").LoadSprite(), Find<Image>("Target").sprite);

        Open("CustomNounLevel");
        Type("Json", "{ not json");
        // Invalid JSON must not start a level. The valid JSON below must still work afterwards.
        Click("PlayJson");
        Type("Json", JsonConvert.SerializeObject(Level()));
        Click("PlayJson");
        RunUntilScene("NounLevel");
        // A custom level gets the -CUSTOM suffix, and its coefficient is 0 even though the JSON
        // gives 1.
        Assert.Equal(("Mine-CUSTOM", 0d, "Test"), (NounLevelManager.GetCurrentLevel().Name, NounLevelManager.GetCurrentLevel().CoinsCoefficient, NounLevelManager.GetCurrentLevel().DisplayName));

        Open("About");
        for (var tap = 0; tap < 15; tap++) Click("DevSwitch");
        Open("Mainmenu");
        Assert.Null(Find("DevMenu"));
    }

    static SolrarixLevel Level() => JsonConvert.DeserializeObject<SolrarixLevel>(
        "{\"Name\":\"Mine\",\"Type\":1,\"Map\":[{\"Item1\":\"sun\",\"Item2\":false}],\"MemorizeHieroglyphics\":[\"sun\"],\"CoinsCoefficient\":1,\"MinimumVersion\":{\"Item1\":12,\"Item2\":\"Noun\"}}");

    [Fact]
    public void MusicLastsAcrossLevelsAndBackgroundFollowsTheChoice()
    {
        Prefs.Set("ActualMusic", 2);
        Boot();
        NounLevelManager.SetNextlevel(Level());
        Open("NounLevel");
        var music = Object.FindObjectsOfType<AudioSource>().Single(a => a.loop);
        Assert.Equal((TextureCache.Current.Musics[2], true), (music.clip, music.isPlaying));
        NounLevelManager.SetNextlevel(Level());
        Open("NounLevel");
        // The same looping source survives a level reload rather than being recreated.
        Assert.Same(music, Object.FindObjectsOfType<AudioSource>().Single(a => a.loop));
        Open("Mainmenu");
        // Unity's == reports a destroyed object as null. Assert.Null would see the live C#
        // reference.
        Assert.True(music == null);
        Assert.Same(TextureCache.Current.BGs[0], Find<Image>("BackgroundImage").sprite);
    }

    [Fact]
    public void ScreenPartsBehave()
    {
        Boot();
        Open("About");
        ColorUtility.TryParseHtmlString("#E0C958", out var on);
        ColorUtility.TryParseHtmlString("#854838", out var off);
        Assert.Equal(on, Find<Image>("Icon").color);
        Find<Button>("IconButton").interactable = false;
        Run(0.1f);
        // The icon colour follows its parent button's interactable state after a frame.
        Assert.Equal(off, Find<Image>("Icon").color);

        Type("Upper", "abc");
        Assert.Equal("ABC", Find<InputField>("Upper").text);
        Find("Pinned").transform.position = new Vector3(50, 0, 0);
        Run(0.1f);
        // DontMove puts the local x back to the 5 set by the scene after the world position is
        // moved.
        Assert.Equal(5, Find("Pinned").transform.localPosition.x);
        Click("Egg");
        Click("Egg");
        // Each click advances the private _index by one, read here by reflection.
        Assert.Equal(2, typeof(EasterEgg).GetField("_index", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<EasterEgg>("Egg")));

        Open("LanguageChanger");
        var radios = Find<RadioButtonsParent>("Languages");
        Click("german");
        // The value is the radio's index in the childs order, where german is 3.
        Assert.Equal(3, radios.value);

        Open("About");
        Click("Return");
        RunUntilScene("Mainmenu");
    }
}
