using UnityEngine;
using UnityEngine.UI;
using BetterPlayerPrefs;

public class Coins : MonoBehaviour {
	public static Coins DefaultCoins;
	
	private void Start() {
		// The most recently started instance becomes the one refreshed after a sync.
		DefaultCoins = this;
		var coinsCount = Prefs.Get<int>("Coins");

		foreach (Transform child in transform) {
			// Only the first child named "Text" is updated.
			if (child.gameObject.name != "Text")
				continue;
			
			child.gameObject.GetComponent<Text>().text = coinsCount.ToString();
			break;
		}
	}

	public void Reload() {
		var coinsCount = Prefs.Get<int>("Coins");

		foreach (Transform child in transform) {
			if (child.gameObject.name != "Text") continue;
			child.gameObject.GetComponent<Text>().text = coinsCount.ToString();
			break;
		}
	}
}
