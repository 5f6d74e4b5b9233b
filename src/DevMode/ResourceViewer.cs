/*
 * On click, loads a Sprite from Resources at the typed path and shows it in the target image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DevMode
{
    public class ResourceViewer : MonoBehaviour
    {
        public InputField path;
        public Image target;

        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                Sprite s = Resources.Load<Sprite>(path.text);
                // A path without a sprite leaves the previous image shown.
                if (s != null)
                {
                    target.sprite = s;
                }
            });
        }
    }
}
