using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BetterPlayerPrefs;

public class TalmeroAccountCanvas : MonoBehaviour {
	public Text pseudo;
	public Image avatar;
	public Button giftButton;
	public InputField giftField;
	public Text errorText;
	public Button premiumButton;

	private void Start() {
		pseudo.text = Prefs.Get("Pseudo", "--------");
		
		// With no stored user the request is made for id 0.
		StartCoroutine(SetSpriteFromUrl(avatar, Prefs.Get("UserID", 0)));

		giftButton.onClick.AddListener(() => { StartCoroutine(GiftCard()); });
		premiumButton.gameObject.SetActive(!Prefs.Get("Premium", false));
	}

	private IEnumerator GiftCard() {
		var api = new RalviFen.GiftCardEnabler();
		yield return StartCoroutine(api.Post(RalviFen.ApiMode.Release, giftField.text));

		// Both a true result and a Success status are needed for success.
		if (api.Result != null && api.Result.Value
		                       && api.Status == RalviFen.GiftCardEnabler.Results
			                       .Success) {
			errorText.color = Color.white;
			errorText.text = DranoNex.Translator.Current.Translate("Gift card activated !");
		}
		else {
			errorText.color = Color.red;

			if (api.Status == RalviFen.GiftCardEnabler.Results.ReqFail
			    || api.Status == RalviFen.GiftCardEnabler.Results.Error
			    || api.Status == default) {
				errorText.text = DranoNex.Translator.Current.Translate("Error while activating the card");
			}
			else if (api.Status == RalviFen.GiftCardEnabler.Results.Incompatible) {
				errorText.text = DranoNex.Translator.Current.Translate("The code is not compatible with Solrarix");
			}
			else if (api.Status == RalviFen.GiftCardEnabler.Results.CodeDontExist) {
				errorText.text = DranoNex.Translator.Current.Translate("The code doesn't exist");
			}
			else if (api.Status == RalviFen.GiftCardEnabler.Results.CodeUsed) {
				errorText.text = DranoNex.Translator.Current.Translate("Sorry, the code is already used");
			}
		}
	}

	private IEnumerator SetSpriteFromUrl(Image img, int userId) {
		var avatarDwn = new RalviFen.Avatar();
		yield return StartCoroutine(avatarDwn.Get(RalviFen.ApiMode.Release, userId));
		
		if (avatarDwn.Result is not null)
			img.sprite = avatarDwn.Result;
	}

	public void Disconnect() {
		// Clears every saved pref, logging out and wiping local progress, then restarts at scene
		// 0.
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(0);
	}

	public void Premium() {
		SceneManager.LoadScene("EnablePremium");
	}

	public void ManageAccount() {
		Application.OpenURL("https://account.studio.example");
	}
}
