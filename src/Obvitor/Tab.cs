/*
 * Makes buttons behave as exclusive tabs. Clicking a tab shows its content, gives its label the
 * first color and disables its button. Each tab in otherTabs then hides its content, takes the
 * second color and becomes clickable again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obvitor
{
    [RequireComponent(typeof(Button))]
    public class Tab : MonoBehaviour
    {
        public Tab[] otherTabs;
        public GameObject content;
        public bool isEnabled = false;
        public Text text;

        static Color _color1;
        static Color _color2;
        static bool _init = false;

        void Awake()
        {
            // The colors are static, so only the first Awake parses them. A failed parse leaves
            // that color at its default.
            if (_init) return;
            if(ColorUtility.TryParseHtmlString("#E0C958", out Color tmp)) _color1 = tmp;
            if(ColorUtility.TryParseHtmlString("#854838", out tmp)) _color2 = tmp;
            _init = true;
        }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                isEnabled = true;
                content.SetActive(true);
                text.color = _color1;
                GetComponent<Button>().interactable = false;

                foreach (var tab in otherTabs)
                {
                    tab.isEnabled = false;
                    tab.content.SetActive(false);
                    tab.text.color = _color2;
                    tab.GetComponent<Button>().interactable = true;
                }
            });
        }
    }
}
