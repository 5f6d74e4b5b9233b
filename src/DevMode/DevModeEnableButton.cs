/*
 * Flips the stored DevMode flag after every fifteenth click on the attached button and plays a
 * clip as feedback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DevMode
{
    public class DevModeEnableButton : MonoBehaviour
    {
        int _clicks = 0;
        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                _clicks++;
                if (_clicks == 15)
                {
                    // Resetting means the next flip needs another fifteen clicks.
                    _clicks = 0;
                    BetterPlayerPrefs.Prefs.Set("DevMode", !BetterPlayerPrefs.Prefs.Get("DevMode", false, true), true);
                    // Each flip adds another AudioSource to this object.
                    AudioSource a = gameObject.AddComponent<AudioSource>();
                    a.clip = Resources.Load<AudioClip>("Musics/5");
                    a.Play();
                }
            });
        }
    }
}
