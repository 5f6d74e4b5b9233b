using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using DranoNex;

namespace Noun
{
    [RequireComponent(typeof(Button))]
    public class PairHieroglyphic : MonoBehaviour
    {
        [CanBeNull] public static PairHieroglyphic Current;
        public string id;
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
                LanguageHelper.ReloadLanguage();
            }
        }

        private void Start()
        {
            Reload();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                // With no text selected, this click only moves the highlight to this hieroglyph.
                if (PairText.Current == null)
                {
                    if (Current != null) Current.Highlight(false);
                    Highlight(true);
                    return;
                }
                if (PairText.Current.id == id)
                {
                    // A match hides both cards and clears both selections before the win check, so
                    // that check counts only the remaining cards.
                    _clicAudio.Play();
                    PairText.Current.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    PairText.Current = null;
                    Current = null;
                    
                    Camera.main.GetComponent<NounLevelManager>().CheckForWin();
                }
                else
                {
                    // A mismatch flashes both cards red and counts one more try; both selections
                    // are cleared when the flash ends.
                    _errorAudio.Play();
                    ShowError();
                    PairText.Current.ShowError();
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
                if (t.name == "Image") t.GetComponent<Image>().color = _colorWrong;
            }
            StartCoroutine(Reset());

            IEnumerator Reset()
            {
                yield return new WaitForSeconds(0.4f);
                GetComponent<Image>().sprite = normal;
                foreach (Transform t in transform)
                {
                    if (t.name == "Image") t.GetComponent<Image>().color = _colorNormal;
                }

                PairText.Current = null;
                Current = null;
            }
        }
        
        private void Highlight(bool highlight)
        {
            GetComponent<Image>().sprite = highlight ? highlighted : normal;
            foreach (Transform t in transform)
            {
                if (t.name == "Image") t.GetComponent<Image>().color = highlight ? _colorHighlighted : _colorNormal;
            }
            // Only a highlight sets Current; un-highlighting leaves the caller to replace or clear
            // it.
            if (highlight) Current = this;
        }

        public void Reload()
        {
            var hieroglyphic = Hieroglyphic.LoadByID(id);
            // Unknown ids keep whatever sprite the prefab already had.
            if (hieroglyphic == null) return;
            foreach (Transform child in transform)
            {
                if (child.name == "Image") child.GetComponent<Image>().sprite = hieroglyphic.LoadSprite();
            }
        }
    }
}
