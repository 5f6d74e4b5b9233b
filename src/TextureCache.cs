/*
 * Loads sprites and music clips from Resources into a persistent shared instance reached through
 * Current. The first Start, which finds Current null, creates a new object with its own
 * TextureCache and keeps it across scene loads. That component's Start finds itself as Current and
 * loads the assets after 1.5 s, so until then the fields stay null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureCache : MonoBehaviour
{
    public static TextureCache Current = null;
    
    [System.NonSerialized] public Sprite[] BGs;
    [System.NonSerialized] public Sprite EtoilePleine;
    [System.NonSerialized] public Sprite EtoileVide;
    [System.NonSerialized] public Sprite[] MusicsIcons;
    [System.NonSerialized] public AudioClip[] Musics;
    
    private void Start()
    {
        if (ReferenceEquals(Current, null))
        {
            Current = Instantiate(new GameObject()).AddComponent<TextureCache>();
            DontDestroyOnLoad(Current);
        }
        else if (Current == this)
        {
            StartCoroutine(LoadResources());
        }
    }

    IEnumerator LoadResources()
    {
        yield return new WaitForSeconds(1.5f);
        var sprites = new List<Sprite>();
        // Loads BGs/0, BGs/1 and so on until the first missing index. A gap ends the list.
        for(int i = 0;; i++)
        {
            var b = Resources.Load<Sprite>($"BGs/{i}");
            if (ReferenceEquals(b, null))
                break;
            sprites.Add(b);
        }

        BGs = sprites.ToArray();
        
        EtoilePleine = Resources.Load<Sprite>("Textures/EtoilePleine");
        EtoileVide = Resources.Load<Sprite>("Textures/EtoileVide");

        var clips = new List<AudioClip>();
        sprites.Clear();
        for (int i = 0;; i++)
        {
            var clip = Resources.Load<AudioClip>($"Musics/{i}");
            if (ReferenceEquals(clip, null))
                break;
            clips.Add(clip);
            // Icons run in parallel with the clips: MusicsIcons[i] belongs to Musics[i], and the
            // entry is null when that icon is missing.
            sprites.Add(Resources.Load<Sprite>($"MusicsIcons/{i}"));
        }

        Musics = clips.ToArray();
        MusicsIcons = sprites.ToArray();
    }
}
