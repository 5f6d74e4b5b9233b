using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Noun
{
    [RequireComponent(typeof(Button))]
    public class PairText : MonoBehaviour
    {
        public string id;
        [CanBeNull] public static PairText Current;
        public Sprite highlighted, normal, wrong;
        
        private static Color _colorHighlighted, _colorNormal, _colorWrong;
        private static bool _init;
        private AudioSource _clicAudio, _errorAudio;

        private void Awake()
        {
            _clicAudio = GameObject.Find("Clic").GetComponent<AudioSource>();
            _errorAudio = GameObject.Find("Warning").GetComponent<AudioSource>();
            if (!_init)
            {
                ColorUtility.TryParseHtmlString("#1FAAAA", out var color);
                _colorHighlighted = color;
                ColorUtility.TryParseHtmlString("#E0C958", out color);
                _colorNormal = color;
                ColorUtility.TryParseHtmlString("#FF2E2E", out color);
                _colorWrong = color;
                _init = true;
            }
        }

        private void Start()
        {
            Reload();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                // With no hieroglyph selected, this click only moves the highlight to this text
                // card.
                if (PairHieroglyphic.Current == null)
                {
                    if (Current != null) Current.Highlight(false);
                    Highlight(true);
                    return;
                }
                if (PairHieroglyphic.Current.id == id)
                {
                    // A match hides both cards and clears both selections before the win check, so
                    // that check counts only the remaining cards.
                    _clicAudio.Play();
                    PairHieroglyphic.Current.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    PairHieroglyphic.Current = null;
                    Current = null;
                    
                    Camera.main.GetComponent<NounLevelManager>().CheckForWin();
                }
                else
                {
                    // A mismatch flashes both cards red and counts one more try; both selections
                    // are cleared when the flash ends.
                    _errorAudio.Play();
                    ShowError();
                    PairHieroglyphic.Current.ShowError();
                    Camera.main.GetComponent<NounLevelManager>().tries++;
                }
            });
        }

        /// <summary>
        /// Shows the wrong state for 0.4 seconds, then restores the normal sprite and colour and
        /// clears both selections.
        /// </summary>
        public void ShowError()
        {
            GetComponent<Image>().sprite = wrong;
            foreach (Transform t in transform)
            {
                if (t.name == "Text") t.GetComponent<Text>().color = _colorWrong;
            }
            StartCoroutine(Reset());

            IEnumerator Reset()
            {
                yield return new WaitForSeconds(0.4f);
                GetComponent<Image>().sprite = normal;
                foreach (Transform t in transform)
                {
                    if (t.name == "Text") t.GetComponent<Text>().color = _colorNormal;
                }

                Current = null;
                PairHieroglyphic.Current = null;
            }
        }
        
        private void Highlight(bool highlight)
        {
            GetComponent<Image>().sprite = highlight ? highlighted : normal;
            foreach (Transform t in transform)
            {
                if (t.name == "Text") t.GetComponent<Text>().color = highlight ? _colorHighlighted : _colorNormal;
            }
            // Only a highlight sets Current; un-highlighting leaves the caller to replace or clear
            // it.
            if (highlight) Current = this;
        }

        public void Reload()
        {
            var hieroglyphic = Hieroglyphic.LoadByID(id);
            if (hieroglyphic == null) return;
            foreach (Transform child in transform)
            {
                if (child.name != "Text") continue;
                // The label uses the name for the current language; an unknown id leaves the
                // prefab text as it is.
                child.GetComponent<Text>().text = hieroglyphic.Names[DranoNex.LanguageHelper.CurrentLanguage];
            }
        }
    }
}
