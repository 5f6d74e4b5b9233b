/*
 * Fills the attached Text once at start with a report of build details, the kernel values exposed
 * by NounLevelManager, counts of numbered Skins, BGs and Musics resources, stored account
 * preferences and device hardware. The resource counts come from GetResourceCount, which probes
 * Resources paths one index at a time.
 */
using Noun;
using UnityEngine;
using UnityEngine.UI;

namespace DevMode
{
    public class AppInfoText : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            // Shows build, account and device details; the three kernel lines are those of
            // NounLevelManager.
            GetComponent<Text>().text =
                $"\n Name : {Application.productName}" +
                $"\n Editor : {Application.companyName}" +
                $"\n Version : {Application.version}" +
                $"\n Unity Version : {Application.unityVersion}" +
                $"\n System language : {Application.systemLanguage}" +
                $"\n Solrarix kernel : {NounLevelManager.KernelName}" +
                $"\n Kernel version : {NounLevelManager.KernelDisplayVersion}" +
                $"\n Kernel version code : {NounLevelManager.KernelVersion}" +
                $"\n Skins count : {GetResourceCount("Skins", "/-")}" +
                $"\n Backgrounds count : {GetResourceCount("BGs")}" +
                $"\n Musics count : {GetResourceCount("Musics")}" +
                $"\n EcliAccount ID : {BetterPlayerPrefs.Prefs.Get("UserID", 0)}" +
                $"\n EcliAccount Pseudo : {BetterPlayerPrefs.Prefs.Get("Pseudo", "N/A")}" +
                $"\n Game License : {(BetterPlayerPrefs.Prefs.Get("Premium", false) ? "Premium" : "Free")}" +
                $"\n OS : {SystemInfo.operatingSystem}" +
                $"\n GraphicsDeviceName : {SystemInfo.graphicsDeviceName}" +
                $"\n Device model : {SystemInfo.deviceModel}" +
                $"\n Device name : {SystemInfo.deviceName}" +
                $"\n Processor type : {SystemInfo.processorType}" +
                $"\n Processor cores : {SystemInfo.processorCount}" +
                $"\n RAM size : {SystemInfo.systemMemorySize} Mo" +
                $"\n Graphics memory size : {SystemInfo.graphicsMemorySize} Mo";
        }

        /// <summary>
        /// Counts numbered resources from index 0 upward and stops at the first missing one; e.g.
        /// with Skins/0/- and Skins/1/- present but no Skins/2/-, it returns 2, and any entry after
        /// a gap is not counted.
        /// </summary>
        int GetResourceCount(string folder, string suffix = "")
        {
            // Both values rise together, so the result equals the first missing index.
            int count = 0, i = 0;
            while (Resources.Load($"{folder}/{i}{suffix}") != null)
            {
                count++;
                i++;
            }
            return count;
        }
    }
}
