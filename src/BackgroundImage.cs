using BetterPlayerPrefs;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundImage : MonoBehaviour {
	public Image background;

	private void Start() {
		// The stored index must lie within BGs, or this throws.
		background.sprite = TextureCache.Current.BGs[
			Prefs.Get<int>("ActualBackground")];
	}
}
