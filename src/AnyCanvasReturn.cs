using UnityEngine;
using UnityEngine.SceneManagement;

public class AnyCanvasReturn : MonoBehaviour {
	public static bool Activated = true;

	public int sceneToLoad;

	private void Update() {
		// Any active instance leaves to sceneToLoad whenever a pause is requested.
		if (Activated && ReturnButton.HasToPause)
			SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Single);
	}
}
