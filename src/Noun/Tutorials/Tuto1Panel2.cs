using System.Linq;
using UnityEngine;

namespace Noun.Tutorials
{
    public class Tuto1Panel2 : MonoBehaviour
    {
        public GameObject panel3, arrowsPrefab;
        private int _i;
        private GameObject _arrows;
        private void Start()
        {
            _arrows = Instantiate(arrowsPrefab, GameObject.Find("Type1Content").transform);
        }

        private void Update()
        {
            // Checks on frames 1, 31, 61, ... to limit the object search.
            if (++_i % 30 != 1) return;
            // The step ends once no active "stone" hieroglyph is left, meaning the player has
            // matched it.
            if (FindObjectsOfType<PairHieroglyphic>().Where(p => p.id == "stone").Select(p=>0).ToArray().Length == 0)
            {
                panel3.SetActive(true);
                Destroy(_arrows);
                gameObject.SetActive(false);
            }
        }
    }
}
