using UnityEngine;

public class Instantinater : MonoBehaviour {
	public GameObject prefab;
	/// <summary>
	/// The static flag is shared by every instance, so the prefab is created once per run.
	/// </summary>
	private static bool _isLoaded;

	private void Awake() {
		if (_isLoaded)
			return;
		
		_isLoaded = true;
		Instantiate(prefab);
	}
}
