using BetterPlayerPrefs;
using UnityEngine;
using Xunit;

public class PrefsTests : GameTest
{
    [Fact]
    public void OnlySyncedValuesTravelAsJson()
    {
        Prefs.Set("Coins", 5);
        Prefs.Set("Pseudo", "ra");
        // A true third argument keeps the value local, out of the JSON.
        Prefs.Set("AccountToken", "secret", true);
        Assert.Equal("{\"Coins\":5,\"Pseudo\":\"ra\"}", Prefs.GetAllAsJson());

        // Loading JSON drops synced keys it lacks, here Pseudo, and leaves local ones such as
        // AccountToken.
        Prefs.SetAllFromJson("{\"Premium\":true,\"Coins\":9}");
        Assert.Equal("{\"Coins\":9,\"Premium\":true}", Prefs.GetAllAsJson());
        Assert.False(Prefs.Has<string>("Pseudo"));
        Assert.Equal("secret", Prefs.Get<string>("AccountToken", null, true));

        Prefs.Set("Coins", 9, true);
        Assert.Equal("{\"Premium\":true}", Prefs.GetAllAsJson());

        PlayerPrefs.DeleteAll();
        Assert.Equal("{}", Prefs.GetAllAsJson());
        Assert.Null(Prefs.Get<string>("AccountToken", null, true));
        Assert.Equal(3, Prefs.Get("HintCount-OneCase", 3));
    }
}
