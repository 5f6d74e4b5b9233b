using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Noun
{
    /// <summary>
    /// Card the player drags onto a DragSlot; id is the hieroglyph it shows.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class DragCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Canvas canvas;
        public string id;

        public void Reload()
        {
            // An id with no hieroglyph leaves the card unchanged. Only the first child named Image
            // gets the sprite.
            Hieroglyphic hieroglyphic = Hieroglyphic.LoadByID(id);
            if (hieroglyphic == null) return;
            foreach (Transform child in transform)
            {
                if (child.name == "Image")
                {
                    child.GetComponent<Image>().sprite = hieroglyphic.LoadSprite();
                    return;
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Lets the drop reach the slot beneath the card.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // delta is in screen pixels. On a canvas scaled 2x, a 20 px drag moves the card 10
            // units.
            GetComponent<RectTransform>().anchoredPosition += eventData.delta / canvas.scaleFactor;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }
}
