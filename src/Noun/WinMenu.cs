using UnityEngine;
using UnityEngine.SceneManagement;

namespace Noun
{
    public class WinMenu : MonoBehaviour
    {
        public static int PlayIndex = 1;
        public void Play()
        {
            // PlayIndex starts at 1, so the interstitial shows on the 2nd, 4th, ... play and the
            // scene loads once it closes.
            if (PlayIndex % 2 == 0)
            {
                AdManager.Current.ShowInterstitial(() => SceneManager.LoadScene("PlayModes"));
            }
            else
            {
                SceneManager.LoadScene("PlayModes");
            }
            
            // Static counter, so it carries over between scenes for the whole session.
            PlayIndex++;
        }

        public void Menu()
        {
            SceneManager.LoadScene("Mainmenu");
        }

        public void Continue()
        {
            Timer.IsCounting = true;
            GetComponent<PanelTransitions>().Disable();
        }

        public void Replay()
        {
            NounLevelManager.SetNextlevel(NounLevelManager.GetCurrentLevel(), NounLevelManager.CurrentIndex);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
