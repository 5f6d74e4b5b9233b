/*
 * Counts whole seconds while the static IsCounting flag is set and polls every 0.1 s otherwise. It
 * shows the count as minutes:seconds, and Start resets the shared Time to 0.
 */
using System.Collections;
using DranoNex;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static bool IsCounting = false;

    private Text _myText;
    private static bool _canWork = true;
    public static int Time = 0;

    private void Start()
    {
        _myText = gameObject.GetComponent<Text>();
        Time = 0;
        StartCoroutine(StartTimer());
    }

    IEnumerator StartTimer()
    {
        while (_canWork)
        {
            if (IsCounting)
            {
                yield return new WaitForSeconds(1f);
                Time++;
                // For Time 125, (125 - 5) / 60 = 2 and 125 % 60 = 5, which gives "02:05".
                _myText.text = Translator.Current.Translate(((Time - Time % 60) / 60).ToString("D2") + ":" + (Time % 60).ToString("D2"));
            }
            else
            {
                yield return new WaitForSeconds(.1f);
            }
        }
    }
}
