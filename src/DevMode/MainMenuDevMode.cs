/*
 * Shows the developer-menu button and wires it to load DevMenu only when the stored DevMode flag
 * is set; otherwise hides it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DevMode
{
    public class MainMenuDevMode : MonoBehaviour
    {
        public Button button;

        private void Start()
        {
            // The flag is read once here, so a change shows after this scene restarts.
            if (BetterPlayerPrefs.Prefs.Get("DevMode", false, true))
            {
                button.gameObject.SetActive(true);
                button.onClick.AddListener(() =>
                {
                    SceneManager.LoadScene("DevMenu");
                });
            } else
            {
                button.gameObject.SetActive(false);
            }
        }
    }
}
