using System.Collections;
using System.Collections.Generic;
using DranoNex;
using RalviFen;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Noun
{
    public class Scoreboard : MonoBehaviour
    {
        [FormerlySerializedAs("ScrollLeaderboard")] public GameObject scrollLeaderboard;
        [FormerlySerializedAs("LeaderboardElements")] public GameObject[] leaderboardElements;

        public void ShowScoreboard()
        {
            var userId = BetterPlayerPrefs.Prefs.Get<int>("UserID");
            // A stored UserID of 0 means nobody is signed in, so the player goes to the login
            // scene.
            if (userId != 0) StartCoroutine(DownloadScoreboard());
            else SceneManager.LoadScene("Login");
        }

        private IEnumerator DownloadScoreboard()
        {
            // Turns off the general back handling while the leaderboard is open; Update turns it
            // back on when the board closes.
            AnyCanvasReturn.Activated = false;
            scrollLeaderboard.SetActive(true);

            var api = new RalviFen.Scoreboard();
            yield return StartCoroutine(api.Get(ApiMode.Release,
                NounLevelManager.GetCurrentLevel().Name));
            if (api.Result != null)
            {
                var list = api.Result;
                // Duplicate users are removed before filling rows, so each player takes at most
                // one row.
                list = CleanList(list);
                
                // Rows are filled up to whichever is shorter, the results or the UI elements;
                // surplus rows keep their earlier state.
                for (int i = 0; i < list.Count && i < leaderboardElements.Length; i++)
                {
                    leaderboardElements[i].SetActive(true);

                    foreach (Transform child in leaderboardElements[i].transform)
                    {
                        switch (child.name)
                        {
                            case "Avatar":
                                var img = child.GetComponent<Image>();
                                // Avatars load on their own coroutines, so rows fill in before
                                // their images arrive.
                                StartCoroutine(SetSpriteFromApi(img, list[i].UserID));
                                break;
                            case "Pseudo":
                                var pseudoText = child.gameObject.GetComponent<Text>();
                                pseudoText.text = Translator.Current.Translate(list[i].Pseudo);
                                break;
                            case "Score":
                                var scoreText = child.gameObject.GetComponent<Text>();
                                scoreText.text = Translator.Current.Translate((list[i].Score).ToString());
                                break;
                        }
                    }
                }
            }
        }

        private IEnumerator SetSpriteFromApi(Image img, int userId)
        {
            var api = new RalviFen.Avatar();
            yield return StartCoroutine(api.Get(ApiMode.Release, userId));
            if (api.Result != null) img.sprite = api.Result;
        }

        /// <summary>
        /// Keeps the first entry per UserID in list order, so the server's order decides which
        /// score is shown.
        /// </summary>
        private List<ScoreBoardElement> CleanList(List<ScoreBoardElement> list)
        {
            var ids = new List<int>();
            var newList = new List<ScoreBoardElement>();

            foreach (var elem in list)
            {
                if (!ids.Contains(elem.UserID))
                {
                    ids.Add(elem.UserID);
                    newList.Add(elem);
                }
            }
            return newList;
        }
        
        private void Update()
        {
            if (scrollLeaderboard.activeInHierarchy)
            {
                if (Input.GetKeyDown(KeyCode.Escape) || ReturnButton.HasToPause)
                {
                    scrollLeaderboard.SetActive(false);
                    AnyCanvasReturn.Activated = true;
                }
            }
        }
    }
}
