/*
 * Shows one hieroglyphic, picked by id, on this object's children: a child named "Text" gets its
 * name in the current language and a child named "Image" gets its sprite. Reload runs at Start and
 * runs again whenever id changes, as DictionnaryArrow does when paging.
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
using DranoNex;
using Random = System.Random;

namespace Noun
{
    public class CaseToMemorize : MonoBehaviour
    {
        public String id;

        private void Start()
        {
            Reload();
        }
        
        public void Reload()
        {
            Hieroglyphic hieroglyphic = Hieroglyphic.LoadByID(id);
            if (hieroglyphic == null) return;
            foreach (Transform child in transform)
            {
                if (child.name == "Text")
                {
                    LanguageHelper.ReloadLanguage();
                    child.GetComponent<Text>().text = hieroglyphic.Names[LanguageHelper.CurrentLanguage];
                }
                else if (child.name == "Image")
                    child.GetComponent<Image>().sprite = hieroglyphic.LoadSprite();
            }
        }
    }
}
