/*
 * Shows the application version, passed through the translator, in the attached Text.
 */
using DranoNex;
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Text>().text = Translator.Current.Translate(Application.version);
    }
}
