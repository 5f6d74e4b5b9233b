using UnityEngine;

namespace Noun.Tutorials
{
    public class Tuto2Panel5 : MonoBehaviour
    {
        public GameObject panel6;
        private NounLevelManager _manager;
        private int _i;
        
        private void Start()
        {
            _manager = Camera.main.GetComponent<NounLevelManager>();
        }

        private void Update()
        {
            // Checks on frames 1, 11, 21, ... only.
            if (++_i % 10 != 1) return;
            // Moves on once at least one card exists.
            if (_manager.Cards.Count <= 0) return;
            panel6.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
