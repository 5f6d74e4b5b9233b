/*
 * Drives one music entry in the shop. Clicking it selects that track, and the first selection
 * costs 100 coins unless the track is 0, which counts as owned by default. Ownership and the
 * selected track are kept in Prefs keys. After a change, the parent reloads every element and the
 * coin display refreshes. Reload must set the parent before any click, because the handler calls
 * it. Clicking the child named Skinimage previews the track through the shared audio source.
 */
using UnityEngine;
using UnityEngine.UI;
using BetterPlayerPrefs;

namespace Obvitor
{
    public class ObvitorMusicElement : MonoBehaviour
    {
        int _id = 0;
        ObvitorMusicArrow _parent = null;

        public GameObject vousEtesPauvre;
        public AudioSource musicPlayer;

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                // Clicking the track that is already selected does nothing, so it never charges
                // coins.
                if (Prefs.Get<int>("ActualMusic", 0) == _id) return;
                if (Prefs.Get<bool>("OwnsMusic-" + _id, _id == 0)) { }
                else
                {
                    if (Prefs.Get<int>("Coins", 0) >= 100)
                    {
                        Prefs.Set("Coins", Prefs.Get<int>("Coins", 0) - 100);
                    }
                    else
                    {
                        vousEtesPauvre.SetActive(false);
                        vousEtesPauvre.SetActive(true);
                        return;
                    }
                }

                Prefs.Set("ActualMusic", _id);
                Prefs.Set("OwnsMusic-" + _id, true);

                _parent.ReloadAllElements();
                Coins.DefaultCoins.Reload();
            });


            foreach (Transform t in gameObject.transform)
            {
                if (t.gameObject.name == "Skinimage")
                {
                    t.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        musicPlayer.Stop();
                        // _id is read at click time, so a later Reload with a new id changes which
                        // clip is previewed.
                        musicPlayer.clip = TextureCache.Current.Musics[_id];
                        musicPlayer.Play();
                    });
                }
            }
        }

        public void Reload(int id = -1, ObvitorMusicArrow parent = null)
        {
            if (id != -1) _id = id;
            if (parent != null) _parent = parent;
            foreach (Transform t in gameObject.transform)
            {
                switch (t.gameObject.name)
                {
                    case "Text":
                        var text = t.GetComponent<Text>();
                        // The label shows Enabled for the selected track, Owned for an owned track
                        // and the price 100 for any other, and each is passed through the
                        // translator.
                        text.text = DranoNex.Translator.Current.Translate(
                            Prefs.Get<int>("ActualMusic", 0) == _id ? "Enabled" :
                                Prefs.Get<bool>("OwnsMusic-" + _id, _id == 0) ? "Owned" : "100");
                        break;

                    case "Skinimage":
                        t.GetComponent<Image>().sprite = TextureCache.Current.MusicsIcons[_id];
                        t.GetComponent<Button>().onClick.AddListener(() =>
                        {
                        });
                        break;
                }
            }
        }
    }
}
