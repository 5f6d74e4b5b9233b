/*
 * Runs the main menu. Start publishes a presence status, caps the frame rate at 90, clears the
 * playing flag, shows the premium label from the stored flag and starts a data sync. Most button
 * handlers do nothing until a delay ends, and the level-map handlers set the static map mode and
 * then load the shared map scene.
 */
using System;
using BetterPlayerPrefs;
using DiscordPresence;
using Noun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Guarded handlers return early while this is false. AllowClickAfterAnimation sets it to true.
    /// </summary>
    bool _canClick = false;
    Text _premiumText;

    private void Awake()
    {
        // Started in Awake, before MenuAnimation's Start marks the intro as played.
        StartCoroutine(AllowClickAfterAnimation());
    }

    private void Start()
    {
        PresenceManager.UpdatePresence("In main menu", "Idling", DateTimeOffset.Now.ToUnixTimeSeconds());
        Application.targetFrameRate = 90;
        NounLevelManager.IsPlaying = false;
        try
        {
            // GameObject.Find gives null when no object has this name, and GetComponent on that
            // null throws. The catch leaves _premiumText null, so the check below skips it.
            _premiumText = GameObject.Find("PremiumText").GetComponent<Text>();
        }
        catch (Exception)
        {
            // ignored
        }

        if (_premiumText != null)
            _premiumText.gameObject.SetActive(Prefs.Get("Premium", false));
        DataSync.RunSync();
    }

    private System.Collections.IEnumerator AllowClickAfterAnimation()
    {
        // On the first menu visit Played is still false, so clicks stay blocked for 1.5 s. On
        // later visits the wait is zero.
        yield return new WaitForSeconds(MenuAnimation.Played ? 0 : 1.5f);
        _canClick = true;
    }

    public void Docs()
    {
        if (!_canClick)
            return;
        Application.OpenURL("https://docs.solrarix.example/solrarix");
    }

    public void About()
    {
        if (!_canClick)
            return;
        SceneManager.LoadScene("About");
    }

    public void Obvitor()
    {
        if (!_canClick) return;
        SceneManager.LoadScene("ObvitorPage");
    }

    public void ChangeLanguage()
    {
        if (!_canClick)
            return;
        SceneManager.LoadScene("LanguageChanger");
    }

    public void Play()
    {
        if (!_canClick) return;
        SceneManager.LoadScene("PlayModes");
    }

    public void PlayClassic()
    {
        NounFlecheMap.Mode = NounFlecheMap.LevelsMode.Campagne;
        SceneManager.LoadScene("NounLevelsMap");
    }

    public void PlayPairMatch()
    {
        NounFlecheMap.Mode = NounFlecheMap.LevelsMode.PairMatch;
        SceneManager.LoadScene("NounLevelsMap");
    }

    public void Dictionnary()
    {
        SceneManager.LoadScene("Dictionnary");
    }

    public void TalmeroAccount()
    {
        if (!_canClick)
            return;
        // A stored UserID of 0 counts as signed out and opens Login. Any other value opens the
        // account scene.
        SceneManager.LoadScene(Prefs.Get("UserID", 0) == 0 ? "Login" : "TalmeroAccount");
    }

    public void PlayDaily()
    {
        // The premium set is used only when the premium flag is on, its cache stamp has the same
        // year and day of year as now, and the cached set is non-null. A stamp from the same date
        // last year fails the year check. Otherwise the single daily level is tried under the same
        // date rule, and if neither is available the error scene shows the network message.
        if (Prefs.Get("Premium", false) &&
            Prefs.Get<DateTime>("cache_LastPremiumLevels", DateTime.Today, true).Year == DateTime.Now.Year &&
            Prefs.Get<DateTime>("cache_LastPremiumLevels", DateTime.Today, true).DayOfYear == DateTime.Now.DayOfYear &&
            Prefs.Get<SolrarixLevel[]>("cache_PremiumLevels", null, true) != null)
        {
            NounFlecheMap.Mode = NounFlecheMap.LevelsMode.PremiumDaily;
            SceneManager.LoadScene("NounLevelsMap");
        }
        else
        {
            if (Prefs.Get<DateTime>("cache_LastDailyLevel", DateTime.Today, true).Year == DateTime.Now.Year &&
                Prefs.Get<DateTime>("cache_LastDailyLevel", DateTime.Today, true).DayOfYear == DateTime.Now.DayOfYear &&
                Prefs.Get<SolrarixLevel>("cache_DailyLevel", null, true) != null)
            {
                NounLevelManager.SetNextlevel(Prefs.Get<SolrarixLevel>("cache_DailyLevel", null, true));
                SceneManager.LoadScene("NounLevel");
            }
            else
            {
                ErrorText.SetNextErrorText("Can't load the daily level because of a network error or a problem with Talmero's server, please retry later");
                SceneManager.LoadScene("Error");
            }
        }
    }

    private void Update()
    {
    }
}
