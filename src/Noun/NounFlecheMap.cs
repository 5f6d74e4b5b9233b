/*
 * Left and right page arrows for the level grid, which shows 15 levels per page from the list
 * chosen by the static Mode. Each arrow finds the other one at Awake. A click changes
 * NounLevelButton.CurrentPage and reloads both arrows. Only the right arrow calls Init on the
 * level buttons, so the grid refreshes through it whichever arrow is clicked.
 */
using System;
using BetterPlayerPrefs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Noun
{
    //Tout le systme fonctionne par page de 15
    public class NounFlecheMap : MonoBehaviour
    {
        public enum LevelsMode
        {
            Campagne,
            PremiumDaily,
            PairMatch
        }

        public NounLevelButton[] levelsButtons;
        private const int LevelsPerPage = 15;

        public Direction direction;

        private bool _clicked;
        public static LevelsMode Mode = LevelsMode.Campagne;
        private NounFlecheMap _other;

        public enum Direction
        {
            Droite,
            Gauche
        }

        private void Awake()
        {
            foreach (var map in FindObjectsOfType<NounFlecheMap>())
            {
                if (map != this)
                {
                    _other = map;
                    break;
                }
            }
            Load();
        }

        private void Load()
        {
            // Re-arms the click guard, and clearing the listeners keeps repeated reloads from
            // stacking handlers.
            _clicked = false;
            GetComponent<Button>().onClick.RemoveAllListeners();
            SolrarixLevel[] levels = { };
            switch (Mode)
            {
                case LevelsMode.Campagne:
                    levels = NounCampagne.Levels;
                    break;
                case LevelsMode.PremiumDaily:
                    levels = Prefs.Get("cache_PremiumLevels", Array.Empty<SolrarixLevel>(), true);
                    break;
                case LevelsMode.PairMatch:
                    levels = NounPairMatch.Levels;
                    break;
            }

            if (direction == Direction.Droite)
            {
                // Last page index: 30 levels give 30/15-1 = 1, 31 levels give (31-1)/15 = 2, and
                // an empty list gives -1, which hides the arrow.
                if (NounLevelButton.CurrentPage >= (levels.Length % LevelsPerPage == 0
                    ? levels.Length / LevelsPerPage - 1
                    : (levels.Length - levels.Length % LevelsPerPage) / LevelsPerPage))
                {
                    // Hidden by zero alpha; no listener is attached, so clicks on it do nothing.
                    GetComponent<Image>().color = new Color(1, 1, 1, 0);
                }
                else
                {
                    GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    GetComponent<Button>().onClick.AddListener(() =>
                    {
                        if (_clicked) return;
                        _clicked = true;
                        // The setter also saves the page, so the menu reopens on it.
                        NounLevelButton.CurrentPage += 1;
                        Load();
                        _other.Load();
                    });
                }

                for (int i = 0; i < levelsButtons.Length; i++)
                {
                    // Button i on page p shows level i + 15p; for example, button 0 on page 2
                    // shows level 30.
                    levelsButtons[i].Init(i + LevelsPerPage * NounLevelButton.CurrentPage, Mode);
                }
            }
            else if (direction == Direction.Gauche)
            {
                // Page 0 is the first page, so the left arrow hides there.
                if (NounLevelButton.CurrentPage <= 0)
                {
                    GetComponent<Image>().color = new Color(1, 1, 1, 0);
                }
                else
                {
                    GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    GetComponent<Button>().onClick.AddListener(() =>
                    {
                        if (_clicked) return;
                        _clicked = true;
                        NounLevelButton.CurrentPage -= 1;
                        Load();
                        _other.Load();
                    });
                }
            }
        }
    }
}
