/*
 * Button targets that replace the current scene with one of the developer scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DevMode
{
    public class DevMenu : MonoBehaviour
    {
        public void CustomNeutron()
        {
            SceneManager.LoadScene("CustomNounLevel");
        }

        public void AppInfo()
        {
            SceneManager.LoadScene("AppInfo");
        }

        public void ResourceViewer()
        {
            SceneManager.LoadScene("ResourceViewer");
        }
    }
}
