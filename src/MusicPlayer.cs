/*
 * Keeps one looping music source alive across loads of the NounLevel scene. In that scene Awake
 * creates the persistent host only if none exists, and it plays the clip indexed by the stored
 * music setting. In any other scene Awake destroys the host and clears the reference.
 */
using BetterPlayerPrefs;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicPlayer : MonoBehaviour
{
    [CanBeNull] static GameObject _last = null;

    private void Awake()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "NounLevel" when _last == null:
            {
                var host = new GameObject();
                var mus = host.AddComponent<AudioSource>();
                DontDestroyOnLoad(host);
                _last = host;
                mus.clip = TextureCache.Current.Musics[Prefs.Get("ActualMusic", 0)];
                mus.loop = true;
                mus.Play();
                return;
            }
            case "NounLevel":
                return;
        }
        if (_last == null)
            return;
        Destroy(_last);
        _last = null;
    }
}
