using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BetterPlayerPrefs;

public class EnablePremiumCanvas : MonoBehaviour {
	public InputField premiumCode;
	public Text incorrectCode;
    
	public void GetCode(){
		Application.OpenURL("https://studio.example/game");
	}

	public void EnableCode() {
		var text = premiumCode.text;
		// Empty input shows the error without any network call.
		if (text == "" || text == null) {
			StartCoroutine(IncorrectCode());
			return;
		}
		
		StartCoroutine(EnableCodeCor());
	}
    
	private IEnumerator EnableCodeCor() {
		var premiumEnable = new RalviFen.PremiumEnabler();
		yield return StartCoroutine(premiumEnable.Post(RalviFen.ApiMode.Release, premiumCode.text));

		// An already premium account is treated as success so the local flag is resynced.
		if (premiumEnable.Status == RalviFen.PremiumEnabler.Results.Success
		    || premiumEnable.Status == RalviFen.PremiumEnabler.Results.AlreadyPremium) {
			// Sync status
			var premiumSync = new RalviFen.PremiumSync();
			yield return StartCoroutine(premiumSync.Sync(RalviFen.ApiMode.Release));

			if (premiumSync.Success) {
				Prefs.Set("Premium", premiumSync.Result);
			}
			
			// Returns to scene 0 even if the premium sync failed.
			SceneManager.LoadScene(0);
		}
		else if (premiumEnable.Status ==
			RalviFen.PremiumEnabler.Results.CodeDontExist) {
			StartCoroutine(IncorrectCode());
		}
		else {
			Debug.Log("Premium enable Error");
		}
	}
	
	/// <summary>
	/// The message shows for 4 seconds, then hides.
	/// </summary>
	private IEnumerator IncorrectCode() {
		incorrectCode.gameObject.SetActive(true);
		yield return new WaitForSeconds(4);
		incorrectCode.gameObject.SetActive(false);
	}	
}
