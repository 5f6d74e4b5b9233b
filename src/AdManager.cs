using System;
using BetterPlayerPrefs;
using UnityEngine;

public class AdManager : MonoBehaviour {
	public static AdManager Current;

	void Start() {
		Current = this;
	}

	public void ShowInterstitial(Action callback) {
		// This value is read but never used; the callback always runs at once.
		var isPremium = Prefs.Get("Premium", false);
		callback();
	}
}
