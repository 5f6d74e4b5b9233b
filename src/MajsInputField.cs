/*
 * Keeps an input field in upper case. The comparison stops the rewrite from retriggering itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MajsInputField : MonoBehaviour
{
    private void Start()
    {
        var input = GetComponent<InputField>();
        input.onValueChanged.AddListener((txt) =>
        {
            if (input.text.ToUpper() != input.text)
                input.text = input.text.ToUpper();
        });
    }
}
