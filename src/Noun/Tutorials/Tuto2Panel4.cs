using UnityEngine;

namespace Noun.Tutorials
{
    public class Tuto2Panel4 : MonoBehaviour
    {
        public GameObject panel5;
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
            // Waits until the slider shows the "bread" hieroglyph.
            if (_manager.GetCurrentSliderHieroglyphic() != "bread") return;
            panel5.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
