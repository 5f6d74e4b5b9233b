/*
 * Sets the sprite of the first child named "Image" to the hieroglyphic with the stored id, at
 * Start or on a later Reload; unlike CaseToMemorize, it shows no name.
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
using UnityEngine.Serialization;
using Random = System.Random;

namespace Noun
{
    public class FixedCase : MonoBehaviour
    {
        public String id;

        private void Start()
        {
            Reload();
        }

        public void Reload()
        {
            Hieroglyphic hieroglyphic = Hieroglyphic.LoadByID(id);
            // An unknown id leaves the image unchanged.
            if (hieroglyphic == null) return;
            foreach (Transform child in transform)
            {
                if (child.name == "Image")
                {
                    child.GetComponent<Image>().sprite = hieroglyphic.LoadSprite();
                    return;
                }
            }
        }
    }
}
