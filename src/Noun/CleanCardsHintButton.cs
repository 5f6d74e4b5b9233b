/*
 * Single-use hint button that tells the NounLevelManager on the main camera to clean the cards. It
 * draws on a counter kept in Prefs, which starts at 3 and carries over between scenes.
 */
using System;
using BetterPlayerPrefs;
using DranoNex;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Noun;
using Unity.Mathematics;
using Random = System.Random;

namespace Noun
{
    [RequireComponent(typeof(Button))]
    public class CleanCardsHintButton : MonoBehaviour
    {
        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();
            _button.interactable = Prefs.Get("HintCount-CleanCards", 3) > 0;
            _button.onClick.AddListener(() =>
            {
                Camera.main.GetComponent<NounLevelManager>().CleanCards();
                Prefs.Set("HintCount-CleanCards", Prefs.Get("HintCount-CleanCards", 3) - 1);
                // The button is disabled after one use even when hints remain, so each load of the
                // scene allows only one.
                _button.interactable = false;
            });
        }
    }
}
