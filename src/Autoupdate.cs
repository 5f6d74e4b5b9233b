using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Autoupdate : MonoBehaviour {
	public GameObject updatePrefab;
	/// <summary>
	/// Static, so the check runs once per run even when the scene loading this object is revisited.
	/// </summary>
	private static bool _checked;

	private void Start() {
		if (_checked)
			return;
		
		_checked = true;
		
		// Kept across scene loads so the coroutine survives while it waits for a non-level scene.
		DontDestroyOnLoad(gameObject);
		StartCoroutine(CheckForUpdate());
	}

	private IEnumerator CheckForUpdate() {
		var currentVersion = Application.version;
		using UnityWebRequest webRequest = UnityWebRequest.Get("https://download.studio.example/version.php?app=Solrarix");
		
		yield return webRequest.SendWebRequest();
		// On a failed request the player is never prompted.
		if (webRequest.result is UnityWebRequest.Result.ConnectionError or UnityWebRequest.Result.ProtocolError) {
			Debug.LogError(webRequest.error);
		}
		else if (webRequest.downloadHandler.text != currentVersion) {
			// Waits so the update panel never interrupts a scene whose name contains "Level".
			yield return new WaitUntil(() => !SceneManager.GetActiveScene().name.Contains("Level"));
			var canvas = FindObjectOfType<Canvas>();
			var prefab = Instantiate(updatePrefab, canvas.transform);
			prefab.AddComponent<PanelTransitions>();

			// Buttons are found by child name, so renaming "UPDATE" or "IGNORE" in the prefab
			// leaves them unwired.
			foreach (Transform child in prefab.transform) {
				if (child.name == "UPDATE" && child.gameObject.TryGetComponent(out Button updateBtn)) {
					updateBtn.onClick.AddListener(() => {
						Application.OpenURL("https://studio.example/game");
					});
				}
				else if (child.name == "IGNORE" 
					&& child.gameObject.TryGetComponent(out Button ignoreBtn)
				) {
					ignoreBtn.onClick.AddListener(() => {
						prefab.GetComponent<PanelTransitions>().Disable();
					});
				}
			}
		}
	}
}
