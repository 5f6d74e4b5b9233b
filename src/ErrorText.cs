using UnityEngine;
using UnityEngine.UI;

public class ErrorText : MonoBehaviour {
	/// <summary>
	/// Static so the message set before loading the Error scene survives the scene change.
	/// </summary>
	private static string _errorText;

	public static void SetNextErrorText(string text) {
		_errorText = text;
	}

	private void Start() {
		// With no text set, the label keeps its default text.
		if (_errorText != null)
			GetComponent<Text>().text = DranoNex.Translator.Current.Translate(_errorText);
	}
}
