using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Noun
{
    public class SkipButton : MonoBehaviour
    {
        public GameObject coinIcon, adIcon;
        private void Start()
        {
            // An index of -1 means no campaign level, so the skip button is left unwired.
            if (NounLevelManager.CurrentIndex == -1) return;
            // Skip is offered only when the next level is not yet unlocked.
            if (BetterPlayerPrefs.Prefs.Get<int>(NounLevelManager.NextLevelKey()) == 1) return;
            
            // Skipping costs 80 coins; the check is repeated on click because the balance can
            // change meanwhile.
            coinIcon.SetActive(BetterPlayerPrefs.Prefs.Get<int>("Coins") >= 80);
            adIcon.SetActive(false);
            GetComponent<Button>().enabled = adIcon.activeInHierarchy || coinIcon.activeInHierarchy;
            
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (coinIcon.activeInHierarchy && BetterPlayerPrefs.Prefs.Get<int>("Coins") >= 80)
                {
                    BetterPlayerPrefs.Prefs.Set<int>("Coins", BetterPlayerPrefs.Prefs.Get<int>("Coins")-80);
                    StartCoroutine(NextLevel());
                }
            });
        }

        private void Update()
        {
            // A disabled button is hidden by alpha only; it keeps its layout space.
            GetComponent<CanvasGroup>().alpha = GetComponent<Button>().enabled ? 1 : 0;
        }

        private IEnumerator NextLevel()
        {
            // The next level is unlocked before the scene reloads, so a reloaded SkipButton hides
            // itself.
            BetterPlayerPrefs.Prefs.Set<int>(NounLevelManager.NextLevelKey(), 1);
            NounLevelManager.SetNextlevel((NounLevelManager.GetCurrentLevel().Type == NounLevelType.Slider ? NounCampagne.Levels : NounPairMatch.Levels)[NounLevelManager.CurrentIndex+1], NounLevelManager.CurrentIndex + 1);
            yield return new WaitForSeconds(0.1f);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
