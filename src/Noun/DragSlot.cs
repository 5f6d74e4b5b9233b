/*
 * Drop target for a DragCard. A drop snaps the card onto the slot and remembers it, but the card
 * counts only while its anchored position still equals the slot's. Dragging the card away
 * therefore empties the slot without any callback. IsCorrect compares the slot's hieroglyphic id
 * with the card's id.
 */
using System;
using BetterPlayerPrefs;
using DranoNex;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Noun;
using Unity.Mathematics;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using DranoNex;
using JetBrains.Annotations;
using Random = System.Random;

namespace Noun
{
    public class DragSlot : MonoBehaviour, IDropHandler
    {
        public string id;

        [CanBeNull] private DragCard _card;

        private Text _text;
        private AudioSource _clicAudio;

        private void Start()
        {
            // The first child is the name label; it is filled in the current language and stays
            // hidden until ShowName.
            _text = transform.GetChild(0).GetComponent<Text>();
            _text.text = Hieroglyphic.LoadByID(id).Names[DranoNex.LanguageHelper.CurrentLanguage];
            _text.gameObject.SetActive(false);
            _clicAudio = GameObject.Find("Clic").GetComponent<AudioSource>();
        }

        public void ShowName()
        {
            _text.gameObject.SetActive(true);
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData == null || eventData.pointerDrag == null) return;
            // Snapping makes the two positions equal, which is exactly what IsFilled and GetCard
            // test.
            eventData.pointerDrag.GetComponent<RectTransform>().anchoredPosition =
                GetComponent<RectTransform>().anchoredPosition;
            _card = eventData.pointerDrag.GetComponent<DragCard>();
            _clicAudio.Play();
        }

        private bool IsFilled()
        {
            if (_card == null)
                return false;
            // This is an exact comparison of two Vector2 values.
            return _card.GetComponent<RectTransform>().anchoredPosition.Equals(
                GetComponent<RectTransform>().anchoredPosition);
        }

        public DragCard GetCard()
        {
            if (_card == null)
                return null;
            if (_card.GetComponent<RectTransform>().anchoredPosition
                .Equals(GetComponent<RectTransform>().anchoredPosition))
                return _card;
            return null;
        }

        public void SetCard(DragCard card)
        {
            _card = card;
        }

        public bool IsCorrect()
        {
            // The short-circuit keeps _card from being read when the slot is empty.
            return IsFilled() && id == _card.id;
        }
    }
}
