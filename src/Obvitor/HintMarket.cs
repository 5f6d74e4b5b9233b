/*
 * Shows the stored count for one hint key and sells one more for a fixed coin price. Both counts
 * live in Prefs, and a key that was never stored counts as 3.
 */
using UnityEngine;
using UnityEngine.UI;
using BetterPlayerPrefs;

namespace Obvitor
{
    public class HintMarket : MonoBehaviour
    {
        public string key;
        public int price;
        public Text ownedCount;
        public Button buyButton;
        public GameObject vousEtesPauvre;

        public void Start()
        {
            ownedCount.text = Prefs.Get<int>(key, 3).ToString();

            buyButton.onClick.AddListener(() =>
            {
                if (Prefs.Get<int>("Coins", 0) >= price)
                {
                    Prefs.Set("Coins", Prefs.Get<int>("Coins", 0) - price);
                }
                else
                {
                    // Turning the object off and then on re-enables it even when it is already
                    // showing.
                    vousEtesPauvre.SetActive(false);
                    vousEtesPauvre.SetActive(true);
                    return;
                }

                Prefs.Set(key, Prefs.Get<int>(key, 3) + 1);
                ownedCount.text = Prefs.Get<int>(key, 3).ToString();
                Coins.DefaultCoins.Reload();
            });
        }
    }
}
