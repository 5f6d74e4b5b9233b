using BetterPlayerPrefs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : GameTest
{
    [Fact]
    public void LoginStoresTheAccountAndOpensIt()
    {
        Boot();
        var pseudo = SignIn();
        var id = Prefs.Get("UserID", 0);
        // Clearing the prefs after SignIn leaves the account on the server but signs the game out,
        // so the login screen has to store the ID captured just above again.
        PlayerPrefs.DeleteAll();
        Click("TalmeroAccount");
        RunUntilScene("Login");
        Type("Username", pseudo);
        Type("Password", "wrong1");
        Click("Login");
        // The wrong password must show FalsePassword and must not leave the login scene.
        Run(5, () => Find("FalsePassword") != null);
        Assert.NotNull(Find("FalsePassword"));

        Type("Password", "secret1");
        // Return submits the form as the Login button does.
        EngineHost.Press(KeyCode.Return);
        RunUntilScene("TalmeroAccount");
        Assert.Equal(id, Prefs.Get("UserID", 0));
        Assert.Equal(pseudo, Prefs.Get<string>("Pseudo"));
        // The token is read with the same third argument it is stored with, and it must be 50
        // characters long.
        Assert.Equal(50, Prefs.Get<string>("AccountToken", null, true).Length);
        Assert.Equal(pseudo, Find<Text>("Pseudo").text);
        Run(5, () => Find<Image>("Avatar").sprite != null);
        // The avatar the server returns is one pixel wide, which tells it apart from any sprite
        // set in the scene.
        Assert.Equal(1, Find<Image>("Avatar").sprite.texture.width);
    }

    [Fact]
    public void RegisterChecksItsFieldsThenLinksTheNewAccount()
    {
        Boot();
        var taken = SignIn();
        // Only the local sign-in is cleared; the name in taken stays registered on the server for
        // the duplicate check below.
        PlayerPrefs.DeleteAll();
        Open("Register");
        var label = Object.FindObjectOfType<RegisterPage>().falsePasswordText.GetComponent<Text>();
        void Register(string email, string name, string password, string message)
        {
            Type("Email", email);
            Type("Username", name);
            Type("Password", password);
            // The label is cleared before each click, so the wait ends on this click's message and
            // not on the previous one.
            label.text = "";
            Click("Register");
            Run(5, () => label.text != "");
            Assert.Equal(message, label.text);
            Assert.True(label.gameObject.activeSelf);
        }

        Register("not-an-email", "name", "secret1", "Invalid Email");
        Register("new@mail.example", "", "secret1", "Invalid username");
        Register("new@mail.example", "name", "short", "Password must contain six characters");
        // A fresh email makes the name clash the only fault reported.
        Register("other@mail.example", taken, "secret1", "Username already exists");

        // taken is unique per run, so a name built from it is still free.
        var pseudo = "n" + taken;
        Type("Username", pseudo);
        Type("Email", pseudo + "@mail.example");
        Type("Password", "secret1");
        EngineHost.Press(KeyCode.Return);
        RunUntilScene("TalmeroAccount");
        Assert.Equal(pseudo, Find<Text>("Pseudo").text);
        Assert.NotEqual(0, Prefs.Get("UserID", 0));

        // A name the account API can't look up by its address leaves the account unreadable.
        Open("Register");
        Type("Username", "a/" + pseudo);
        Type("Email", "a" + pseudo + "@mail.example");
        Type("Password", "secret1");
        Click("Register");
        RunUntilScene("Error");
        Assert.Equal("Can't the account data because of a network error, please retry later", Find<Text>("ErrorText").text);
    }

    [Fact]
    public void AccountScreenActivatesGiftCardsAndDisconnects()
    {
        Boot();
        var pseudo = SignIn();
        // Codes end in the pseudo so that each run's codes are new on the server, which every test
        // shares.
        Server.AddGiftCard("ok-" + pseudo, "Solrarix");
        Server.AddGiftCard("other-" + pseudo, "Another game");
        Click("TalmeroAccount");
        RunUntilScene("TalmeroAccount");
        Assert.Equal(pseudo, Find<Text>("Pseudo").text);
        void Gift(string code, string message)
        {
            Type("GiftField", code);
            // Cleared first so that a repeat of the same message is still seen as new.
            Find<Text>("GiftMessage").text = "";
            Click("Gift");
            Run(5, () => Find<Text>("GiftMessage").text != "");
            Assert.Equal(message, Find<Text>("GiftMessage").text);
        }

        Gift("ok-" + pseudo, "Gift card activated !");
        Assert.Equal(Color.white, Find<Text>("GiftMessage").color);
        Gift("ok-" + pseudo, "Sorry, the code is already used");
        Assert.Equal(Color.red, Find<Text>("GiftMessage").color);
        Gift("other-" + pseudo, "The code is not compatible with Solrarix");
        Gift("unknown", "The code doesn't exist");
        // Pointing the game at a port with no listener makes the activation request fail. The
        // finally block restores the address, because later tests use the same server.
        var server = System.Environment.GetEnvironmentVariable("UNITY_STUB_SERVER");
        System.Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", "http://127.0.0.1:" + FreePort());
        try
        {
            Gift("ok-" + pseudo, "Error while activating the card");
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("UNITY_STUB_SERVER", server);
        }

        Click("ManageAccount");
        // Under the engine host, opening a URL only writes a log line.
        Assert.True(Logged("OpenURL https://account.studio.example"));
        Click("Premium");
        RunUntilScene("EnablePremium");
        Server.SetPremium(pseudo);
        // The game has to notice the server-side change by itself within 15 s.
        Run(15, () => Prefs.Get("Premium", false));
        Open("TalmeroAccount");
        // A premium account no longer gets the Premium button.
        Assert.Null(Find("Premium"));
        Click("Disconnect");
        RunUntilScene("Mainmenu");
        // Disconnecting empties every pref, the token included.
        Assert.Equal("{}", Prefs.GetAllAsJson());
        Assert.Null(Prefs.Get<string>("AccountToken", null, true));
    }

    [Fact]
    public void EnablePremiumTakesOnlyAKnownCode()
    {
        Boot();
        var pseudo = SignIn();
        Open("EnablePremium");
        Click("Enable");
        // An empty code is refused at once, within the click's 0.1 s, and the warning is gone
        // after about 4 s.
        Assert.NotNull(Find("IncorrectCode"));
        Run(4.1f);
        Assert.Null(Find("IncorrectCode"));
        Type("Code", "unknown");
        Click("Enable");
        Run(5, () => Find("IncorrectCode") != null);
        Assert.NotNull(Find("IncorrectCode"));
        Assert.False(Prefs.Get("Premium", false));

        Server.AddPremiumCode("code-" + pseudo);
        Type("Code", "code-" + pseudo);
        Click("Enable");
        RunUntilScene("Mainmenu");
        Assert.True(Prefs.Get("Premium", false));
        Assert.NotNull(Find("PremiumText"));
    }
}
