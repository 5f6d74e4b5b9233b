/*
 * Loads the phrase table for the current language from Resources and replaces every known phrase
 * in a text with its translation. The table holds one entry per line, with key and value split by
 * a separator. Entries are re-added in order of descending key length, and Translate walks them in
 * that order, so longer phrases are handled before shorter ones inside them. Current is built by
 * the static constructor and rebuilt by Reload.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DranoNex
{
    public class Translator
    {
        public static Translator Current;
        static Translator()
        {
            Reload();
        }
        public static void Reload()
        {
            LanguageHelper.ReloadLanguage();
            string cl = LanguageHelper.CurrentLanguage;
            TextAsset ta = Resources.Load<TextAsset>("Translates/" + cl);
            // With no table for the language, Current keeps its previous value, which is null on
            // first load.
            if (ta != null)
                Current = new Translator(ta.text, cl);
        }

        public Dictionary<string, string> Sentences { get; }
        public string Language;
        public Translator(string table, string lng, char rowSeparator = '|', char lineSeparator = '\n')
        {
            Language = lng;
            Sentences = new Dictionary<string, string>();
            foreach (string line in table.Split(lineSeparator))
            {
                // Empty pieces, such as the one after a trailing newline, are skipped.
                if (line != "")
                {
                    string[] split = line.Split(rowSeparator);
                    // A line such as "Play|Jouer" gives key "Play" and value "Jouer". A line with
                    // no separator or with more than one throws, and a repeated key throws at Add.
                    if (split.Length != 2) throw new InvalidDataException("Line contains an illegal number of rows.");
                    Sentences.Add(split[0], split[1]);
                }
            }

            var sorted = Sentences.OrderByDescending(x => x.Key.Length);

            Sentences = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> pair in sorted)
            {
                Sentences.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Rebuilds the table text in the sorted order, with no separator after the last entry.
        /// </summary>
        public string Represent(string rowSeparator = "|", string lineSeparator = "\n")
        {
            string result = "";
            for (int i = 0; i < Sentences.Count; i++)
            {
                result += $"{Sentences.ElementAt(i).Key}{rowSeparator}{Sentences.ElementAt(i).Value}{((i == Sentences.Count - 1)?"":lineSeparator)}";
            }
            return result;
        }

        public string Translate(string text)
        {
            string translated = text;
            for (int i = 0; i < Sentences.Count; i++)
            {
                // Each replacement works on the already replaced text, so a value put in earlier
                // can itself be matched by a later, shorter key.
                translated = translated.Replace(Sentences.ElementAt(i).Key, Sentences.ElementAt(i).Value);
            }
            return translated;
        }

        /// <summary>
        /// Returns true as soon as any key occurs in the text.
        /// </summary>
        public bool CanTranslate(string text)
        {
            string translated = text;
            for (int i = 0; i < Sentences.Count; i++)
            {
                if (translated.Contains(Sentences.ElementAt(i).Key)) return true;
            }
            return false;
        }
    }
}
