using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalviFen;
using Newtonsoft.Json;
using Unity.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Noun
{
    public class NounPairMatch : MonoBehaviour
    {
        public static SolrarixLevel[] Levels;

        private void Awake()
        {
            // Levels is static, so it survives scene reloads and later instances skip loading; it
            // stays null until the first load finishes.
            if (Levels != null) return;
            
            StartCoroutine(LoadLevels());
        }

        private IEnumerator LoadLevels()
        {
            var levels = new List<SolrarixLevel>();
            
            var i = 0;

            while (true)
            {
                // Files are read in order LevelsPM0, LevelsPM1, ... and the first missing index
                // ends the scan, so a gap in numbering hides every later file.
                var file = Resources.Load<TextAsset>("NounData/LevelsPM"+i);
                if (file == null) break;
                
                var l = JsonConvert.DeserializeObject<SolrarixLevel[]>(file.text);
                foreach (var level in l) levels.Add(level);
                i++;
            }
            
            // Levels is assigned once all files are read, so readers never see a partial list.
            Levels = levels.ToArray();
            
            yield return new WaitForSeconds(0.1f);
        }
    }
}
