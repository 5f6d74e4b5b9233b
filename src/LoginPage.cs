using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BetterPlayerPrefs;

public class LoginPage : MonoBehaviour {
	public InputField username;
	public InputField password;
	public GameObject falsePasswordText;
	
	public void LoadRegisterScene() {
		SceneManager.LoadScene("Register");
	}

	private bool _loggingIn;

	public void Login() {
		// One login at a time; a failed one lets the next start.
		if (_loggingIn) return;
		_loggingIn = true;
		StartCoroutine(Auth());
	}

	private IEnumerator Auth() {
		var auth = new RalviFen.Auth();
		yield return StartCoroutine(auth.Post(RalviFen.ApiMode.Release, username.text, password.text));

		// A null result falls through to the wrong-password message, like a rejected login.
		if (auth.Result != null) {
			if (auth.Result.Value && auth.Token != null) {
				// Gestion de la connexion réussie
				Prefs.Set("AccountToken", auth.Token, true);
				var request = new RalviFen.UserData();
				yield return StartCoroutine(request.Get(RalviFen.ApiMode.Release, username.text));
				
				if (request.Result != null) {
					var user = request.Result;
					Prefs.Set("UserID", user.ID);
					Prefs.Set("Pseudo", user.Pseudo);

					var connectGameRequest = new RalviFen.ConnectGame();
					yield return StartCoroutine(
						connectGameRequest.Post(RalviFen.ApiMode.Release, "Solrarix"));
					
					// A null or false result both go to the error scene.
					if (connectGameRequest.Result != null) {
						if (connectGameRequest.Result.Value) {
							SceneManager.LoadScene("TalmeroAccount");
							yield break;
						}
					}
					
					Debug.LogError("Can't connect Solrarix, Unhandled exception");
					ErrorText.SetNextErrorText(
						"Can't connect Solrarix to the account because of a network error, please retry later");
					SceneManager.LoadScene("Error");
					yield break;
				}
				else {
					Debug.LogError("Can't get user data, Unhandled exception");
					ErrorText.SetNextErrorText("Can't the account data because of a network error, please retry later");
					SceneManager.LoadScene("Error");
					yield break;
				}
			}
		}

		// Gestion de la connexion échouée
		// Afficher mot de passe incorrect
		_loggingIn = false;
		falsePasswordText.SetActive(true);
	}

	void Update() {
		// Enter logs in, as the button does.
		if (Input.GetKeyDown(KeyCode.Return)) {
			Login();
		}
	}
	
}
