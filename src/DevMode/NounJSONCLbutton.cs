/*
 * On click, parses the input field's JSON as a SolrarixLevel, sets its coins coefficient to zero,
 * renames it as a custom test level, queues it in NounLevelManager and opens the NounLevel scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Noun;
using UnityEngine.SceneManagement;

namespace DevMode
{
    public class NounJSONCLbutton : MonoBehaviour
    {
        public InputField inputField;

        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                // Any failure, such as invalid JSON or the literal null giving a null level, is
                // swallowed and the scene stays as it is.
                try
                {
                    SolrarixLevel lvl = JsonConvert.DeserializeObject<SolrarixLevel>(inputField.text);
                    lvl.CoinsCoefficient = 0f;
                    lvl.Name = $"{lvl.Name}-CUSTOM";
                    lvl.DisplayName = "Test";
                    NounLevelManager.SetNextlevel(lvl);
                    SceneManager.LoadScene("NounLevel");
                }
                catch
                {
                }
            });
        }
    }
}
