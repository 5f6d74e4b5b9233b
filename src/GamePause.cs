using UnityEngine;

public class GamePause : MonoBehaviour {
	public GameObject pausePanel;

	private void Update() {
		// Pause works only while the timer runs, which also stops repeat triggers once paused.
		if (!Timer.IsCounting) return;
		
		if (Input.GetKeyDown(KeyCode.Escape) || ReturnButton.HasToPause) {
			// Stopping the timer first stops this check firing again next frame.
			Timer.IsCounting = false;
			pausePanel.GetComponent<PanelTransitions>().Enable();
		}
	}
}
