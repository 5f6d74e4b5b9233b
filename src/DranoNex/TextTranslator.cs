/*
 * Translates the attached Text once at start with Translator.Current, unless the object is tagged
 * AntiTranslate.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DranoNex
{
    [RequireComponent(typeof(Text))]
    public class TextTranslator : MonoBehaviour
    {
        private void Start()
        {
            Translator T = Translator.Current;
            Text uText = GetComponent<Text>();

            if (!CompareTag("AntiTranslate"))
            {
                // For Arabic, text containing any digit has its translated words put in reverse
                // order.
                uText.text = (T.Language == "arabic" && uText.text.Any(char.IsDigit)) ? Inverse(T.Translate(uText.text)) : T.Translate(uText.text);
                // Arabic text not anchored upper-left is moved to upper-centre.
                if (uText.alignment != TextAnchor.UpperLeft && T.Language == "arabic") uText.alignment = TextAnchor.UpperCenter;
            }
        }

        /// <summary>
        /// Reverses word order and pads both ends with a space; e.g. "a b 3" becomes " 3 b a ".
        /// </summary>
        private string Inverse(string text)
        {
            string[] words = text.Split(' ');
            string inv = " ";

            for (int i = words.Length - 1; i > -1; i--)
            {
                inv += words[i] + " ";
            }
            return inv;
        }
    }

}
