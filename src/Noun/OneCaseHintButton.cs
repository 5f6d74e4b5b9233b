using System;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Noun
{
    [RequireComponent(typeof(Button))]
    public class OneCaseHintButton : MonoBehaviour
    {
        private Button _button;
        private NounLevelManager _manager;
        /// <summary>
        /// Per-instance limit of three uses, separate from the stored hint count that the button
        /// also checks.
        /// </summary>
        private int _uses = 3;

        private void Start()
        {
            _manager = Camera.main.GetComponent<NounLevelManager>();
            _button = GetComponent<Button>();
            _button.interactable = BetterPlayerPrefs.Prefs.Get<int>("HintCount-OneCase", 3) > 0;
            
            _button.onClick.AddListener(() =>
            {
                if (_uses <= 0)
                {
                    _button.interactable = false;
                    return;
                }
                
                switch (NounLevelManager.GetCurrentLevel().Type)
                {
                    case NounLevelType.Slider:
                        var wrongSlots = _manager.Slots.Where(s => !s.IsCorrect()).ToList();
                        // When one or no slots are still wrong the hint is refused, so it never
                        // solves the last slot for the player.
                        if (wrongSlots.Count <= 1)
                        {
                            _button.interactable = false; 
                            return;
                        }
                        
                        // Next's upper bound is exclusive, so any unsolved slot can be picked.
                        var slot = wrongSlots[new Random().Next(0, wrongSlots.Count)];
                        _manager.SolveSlot(slot);
                        
                        wrongSlots = _manager.Slots.Where(s => !s.IsCorrect()).ToList();
                        if(wrongSlots.Count == 0) _button.interactable = false;

                        break;
                    case NounLevelType.Match:
                        var match = FindObjectsOfType<PairHieroglyphic>(false);
                        // With 4 visible hieroglyphs this picks an index from 0 to 3.
                        var index = new Random().Next(match.Length);
                        FindObjectsOfType<PairText>()
                            .Where(c => c.id == match[index].id)
                            .Select(c => c.gameObject)
                            .First()
                            .SetActive(false);
                        match[index].gameObject.SetActive(false);
                        // As after a match, hiding the last pair wins the level.
                        _manager.CheckForWin();
                        
                        break;
                }
                
                // The stored count is decremented after the hint is applied, whichever level type
                // ran.
                BetterPlayerPrefs.Prefs.Set<int>("HintCount-OneCase", BetterPlayerPrefs.Prefs.Get<int>("HintCount-OneCase", 3)-1);
                _button.interactable = BetterPlayerPrefs.Prefs.Get<int>("HintCount-OneCase", 3) > 0;
                _uses--;
            });
        }
    }
}
