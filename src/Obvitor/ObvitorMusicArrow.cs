using UnityEngine;
using UnityEngine.UI;

namespace Obvitor
{
    /// <summary>
    /// Arrow that pages through the music tracks; increment is the step, for example -1 or 1.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ObvitorMusicArrow : MonoBehaviour
    {
        /// <summary>
        /// Static so every arrow shares the same position in the list.
        /// </summary>
        private static int _id;

        public int increment;

        public ObvitorMusicElement[] elements;

        private void Start()
        {
            ReloadAllElements();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                _id += increment;
                ReloadAllElements();
            });
        }

        /// <summary>
        /// Wraps around the tracks, so element i shows track _id + i.
        /// </summary>
        public void ReloadAllElements()
        {
            var count = TextureCache.Current.Musics.Length;
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].Reload(((_id + i) % count + count) % count, this);
            }
        }
    }
}
