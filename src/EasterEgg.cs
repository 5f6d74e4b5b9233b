using BetterPlayerPrefs;
using UnityEngine;
using UnityEngine.UI;

public class EasterEgg : MonoBehaviour {
	private int _index;
	
	private void Start() {
		GetComponent<Button>().onClick.AddListener(() => {
			// The counter is increased but never read.
			_index++;
		});
	}
}
