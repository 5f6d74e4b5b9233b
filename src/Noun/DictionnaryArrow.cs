/*
 * Pages a row of CaseToMemorize cards through the owned hieroglyphics that are not hidden, and
 * wraps around at both ends. The offset and the filtered list are both static, so every arrow in
 * the scene moves the same window, each by its own increment per click.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BetterPlayerPrefs;
using DranoNex;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Noun;
using System.Linq;
using Unity.Mathematics;
using UnityEngine.Serialization;
using DranoNex;
using Random = System.Random;

namespace Noun
{
    [RequireComponent(typeof(Button))]
    public class DictionnaryArrow : MonoBehaviour
    {
        private static int _id;
        
        public int increment;

        public CaseToMemorize[] cards;

        private static String[] _hieroglyphics;

        private void Start()
        {
            List<string> hieroglyphics =
                Prefs.Get("owned-hieroglyphics", new List<string>() {"bread", "water", "eat", "stone"}); // les ID
            // A copy, so removing entries does not disturb the loop over the original list.
            var filtered = hieroglyphics.ToArray().ToList();
            foreach (var hiero in hieroglyphics)
            {
                if (Hieroglyphic.LoadByID(hiero).Hidden)
                    filtered.Remove(hiero);
            }
            _hieroglyphics = filtered.ToArray();
            ReloadAll();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                _id += increment;
                ReloadAll();
            });
        }

        private void ReloadAll()
        {
            for (int i = 0; i < cards.Length; i++)
            {
                // Card i shows entry (offset + i) mod count; with 4 entries and an offset of -1,
                // card 0 shows entry 3.
                cards[i].id = _hieroglyphics[Mod(_id + i, _hieroglyphics.Length)];
                cards[i].Reload();
            }
        }
        
        
        static int Mod(int a, int b)
        {
            // An empty filtered list arrives here with b equal to 0 and throws.
            if (b <= 0)
                throw new ArithmeticException();

            while (a < 0)
            {
                a += b;
            }
            return a % b;
        }
    }
}
