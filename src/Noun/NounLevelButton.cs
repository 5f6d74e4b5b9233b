/*
 * One cell of the level grid. Init, called by the right page arrow with a level index and a mode,
 * reads saved stars and unlock state from Prefs and colours three star children. It also wires a
 * click that hands the level to NounLevelManager and loads the "NounLevel" scene, and it hides the
 * cell when the index is past the end of the list. CurrentPage is the shared page number; it is
 * cached in memory and saved under "LastPage".
 */
using System;
using System.Linq;
using BetterPlayerPrefs;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace Noun
{
    public class NounLevelButton : MonoBehaviour
    {
        private static int? _currentPage;

        // Property Accessesor
        public static int CurrentPage
        {
            get
            {
                // Prefs is read only on first access; later reads use the cached value.
                if (_currentPage == null)
                    _currentPage = Prefs.Get("LastPage", 0, true);
                return (int)_currentPage;
            }
            set
            {
                _currentPage = value;
                Prefs.Set("LastPage", value, true);
            }
        }
        
        

        private int _stars;
        private bool _isPlayable;
        private static bool _canClick;
        
        public void Init(int id, NounFlecheMap.LevelsMode mode)
        {
            // Level 0 of both the campaign and pair match is always unlocked, and this is written
            // every time any button initializes.
            Prefs.Set("isPlayable-0", 1);
            Prefs.Set("isPlayablePM-0", 1);
            SolrarixLevel[] levels = { };
            switch (mode)
            {
                case NounFlecheMap.LevelsMode.Campagne:
                    levels = NounCampagne.Levels;
                    _stars = Prefs.Get("stars-" + id, 0);
                    // The level is unlocked if its saved flag is nonzero, the app version string
                    // contains "Beta" or "Candidate", or the Premium flag is set.
                    _isPlayable = Prefs.Get("isPlayable-" + id, 0) != 0 ||
                                Application.version.Contains("Beta") ||
                                Application.version.Contains("Candidate") ||
                                Prefs.Get("Premium", false);
                    break;
                case NounFlecheMap.LevelsMode.PairMatch:
                    levels = NounPairMatch.Levels;
                    _stars = Prefs.Get("starsPM-" + id, 0);
                    _isPlayable = Prefs.Get("isPlayablePM-" + id, 0) != 0 ||
                                Application.version.Contains("Beta") ||
                                Application.version.Contains("Candidate") ||
                                Prefs.Get("Premium", false);
                    break;
                case NounFlecheMap.LevelsMode.PremiumDaily:
                    levels =
                        Prefs.Get("cache_PremiumLevels", Array.Empty<SolrarixLevel>(), true);
                    // Daily levels key their stars by level name instead of index; an index past
                    // the end gets 0 stars.
                    _stars = id < levels.Length
                        ? Prefs.Get("stars-" + levels[id].Name, 0)
                        : 0;
                    _isPlayable = true;
                    break;
            }

            // This flag is static and shared by every button. The first click clears it, so a
            // double tap or a second button cannot load twice, and any Init sets it again.
            _canClick = true;
            // Taps on pixels whose alpha is below this threshold are ignored, so the transparent
            // parts of the sprite do not catch clicks.
            GetComponent<Image>().alphaHitTestMinimumThreshold = 0.001f;
            GameObject[] stars = new GameObject[3];
            foreach (Transform child in this.transform)
            {
                if (child.gameObject.name == "Text")
                {
                    // The shown number is one-based: index 0 displays 1.
                    child.gameObject.GetComponent<Text>().text = (id + 1).ToString();
                }
                else if (child.gameObject.name == "Star1")
                {
                    stars[0] = child.gameObject;
                }
                else if (child.gameObject.name == "Star2")
                {
                    stars[1] = child.gameObject;
                }
                else if (child.gameObject.name == "Star3")
                {
                    stars[2] = child.gameObject;
                }
            }

            GetComponent<Button>().interactable = _isPlayable;
            for (int i = 0; i < 3; i++)
            {
                // With 2 stars, Star1 and Star2 get the first colour and Star3 gets the second.
                if (ColorUtility.TryParseHtmlString(i < _stars ? "#ECD45A" : "#844839", out Color color))
                {
                    stars[i].GetComponent<Image>().color = color;
                }
            }

            GetComponent<Button>().onClick.RemoveAllListeners();
            switch (mode)
            {
                case NounFlecheMap.LevelsMode.Campagne:
                    GetComponent<Button>().onClick.AddListener(() =>
                    {
                        if (!_canClick || id >= levels.Length) return;
                        _canClick = false;
                        NounLevelManager.SetNextlevel(levels[id], id);
                        SceneManager.LoadScene("NounLevel");
                    });
                    break;
                case NounFlecheMap.LevelsMode.PairMatch:
                    GetComponent<Button>().onClick.AddListener(() =>
                    {
                        if (!_canClick || id >= levels.Length) return;
                        _canClick = false;
                        NounLevelManager.SetNextlevel(levels[id], id);
                        SceneManager.LoadScene("NounLevel");
                    });
                    break;
                default:
                    GetComponent<Button>().onClick.AddListener(() =>
                    {
                        if (!_canClick || id >= levels.Length) return;
                        _canClick = false;
                        // Daily levels pass -1 in place of an index.
                        NounLevelManager.SetNextlevel(levels[id], -1);
                        SceneManager.LoadScene("NounLevel");
                    });
                    break;
            }


            // The cell is interactive only if the level is unlocked and also exists.
            GetComponent<Button>().interactable =
                GetComponent<Button>().interactable && id < levels.Length;
            if (id >= levels.Length)
                Destroy(GetComponent<Animator>());
            // Cells past the end are made invisible and lose their animator; for example, with 20
            // levels, page 1 hides indices 20 and up.
            GetComponent<CanvasGroup>().alpha = id < levels.Length ? 1 : 0;
        }
    }
}
