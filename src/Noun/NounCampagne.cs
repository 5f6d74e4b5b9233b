/*
 * Loads the campaign levels into a static array that the level grid and page arrows read.
 * SolrarixLevel is the JSON shape of one level; fields absent from the JSON keep their
 * initializers, so hints stay allowed and Seed stays -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using BetterPlayerPrefs;
using System.Linq;

namespace Noun
{
    public class SolrarixLevel
    {
        public static int NounVersion = 12;
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public int Type { get; set; }
        public Tuple<string, bool>[] Map { get; set; }
        public int ThreeStarsTime { get; set; }
        public int TwoStarsTime { get; set; }
        public int ThreeStarsTries { get; set; }
        public int TwoStarsTries { get; set; }
        public string[] MemorizeHieroglyphics { get; set; }
        public bool CanUseHints { get; set; } = true;
        public int Seed { get; set; } = -1;
        public double CoinsCoefficient { get; set; }
        public Tuple<int, string> MinimumVersion { get; set; }
    }
    
    public class NounCampagne : MonoBehaviour
    {
        public static SolrarixLevel[] Levels;

        void Awake()
        {
            // Levels outlives scene changes, so loading is skipped once the array is set.
            if (Levels != null)
                return;
            // StartCoroutine runs the coroutine up to its first yield straight away, so Levels is
            // filled before Awake returns; the wait after that does no further work.
            StartCoroutine(LoadLevels());
        }

        IEnumerator LoadLevels()
        {
            List<SolrarixLevel> levels = new List<SolrarixLevel>();
            int i = 0;
            while (true)
            {
                // Same scheme as the hieroglyphic files: Levels0, Levels1 and onward until one is
                // missing.
                TextAsset data = Resources.Load<TextAsset>("NounData/Levels" + i);
                if (data == null)
                    break;
                foreach (var item in JsonConvert.DeserializeObject<SolrarixLevel[]>(data.text))
                {
                    levels.Add(item);
                }

                i++;
            }

            Levels = levels.ToArray();
            yield return new WaitForSeconds(0.1f);
        }
    }
}
