/*
 * Fades a canvas group to fully transparent over twenty frames, then deactivates its game object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Obvitor
{
    public class CloseHintPanel : MonoBehaviour
    {
        public void Close(CanvasGroup canvasGroup)
        {
            StartCoroutine(co());

            IEnumerator co()
            { 
                // Alpha steps through 0.95, 0.90 and so on down to 0 at i = 20, with one step per
                // end of frame.
                for(float i = 1f; i <= 20f; i++)
                {
                    canvasGroup.alpha = (20f - i) / 20f;
                    yield return new WaitForEndOfFrame();
                }
                canvasGroup.gameObject.SetActive(false);
            }
        }
    }
}
