using BetterPlayerPrefs;
using DiscordPresence;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void StartRunsTheMainMenu()
    {
        Prefs.Set("Coins", 42);
        Boot(0.5f);
        Assert.Equal(("In main menu", "Idling"), (PresenceManager.Last.details, PresenceManager.Last.state));
        Assert.Equal("42", Label("Coins").text);
        Assert.Equal("1.0.0", Find<Text>("VersionText").text);
        Assert.Null(Find("PremiumText"));
        Assert.All(Object.FindObjectsOfType<PlayableDirector>(), d => Assert.Equal(PlayState.Playing, d.state));
        Assert.Single(Object.FindObjectsOfType<AdManager>());
        // Backgrounds are not loaded at start.
        Assert.Null(TextureCache.Current.BGs);

        // The first About click only starts loading the backgrounds and stays on the main menu; a
        // later click opens About.
        Click("About");
        Assert.Equal("Mainmenu", EngineHost.ActiveScene.name);
        Run(1.5f);
        Assert.NotEmpty(TextureCache.Current.BGs);
        Assert.Equal(TextureCache.Current.Musics.Length, TextureCache.Current.MusicsIcons.Length);

        Prefs.Set("Premium", true);
        // Reloading the scene with premium set removes the ads, keeps one DataSync and one loaded
        // TextureCache, and doesn't replay the timelines.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run(0.1f);
        Assert.NotNull(Find("PremiumText"));
        Assert.Same(TextureCache.Current.BGs[0], Find<Image>("BackgroundImage").sprite);
        Assert.Empty(Object.FindObjectsOfType<AdManager>());
        Assert.Single(Object.FindObjectsOfType<DataSync>());
        Assert.Single(Object.FindObjectsOfType<TextureCache>(), c => c.BGs != null);
        Assert.DoesNotContain(Object.FindObjectsOfType<PlayableDirector>(), d => d.state == PlayState.Playing);
        Click("About");
        Assert.Equal("About", EngineHost.ActiveScene.name);
    }
}
