using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Noun
{
    [RequireComponent(typeof(Button))]
    public class ShowTextHintButton : MonoBehaviour
    {
        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();
            _button.interactable = BetterPlayerPrefs.Prefs.Get<int>("HintCount-TextHint", 3) > 0;
            _button.onClick.AddListener(() =>
            {
                var slots = Camera.main.GetComponent<NounLevelManager>().Slots;
                foreach (var slot in slots)
                {
                    slot.ShowName();
                }
                // The stored count drops by one on each use, and the button stays off for the rest
                // of this scene.
                BetterPlayerPrefs.Prefs.Set<int>("HintCount-TextHint", BetterPlayerPrefs.Prefs.Get<int>("HintCount-TextHint", 3) - 1);
                _button.interactable = false;
            });
        }
    }
}
