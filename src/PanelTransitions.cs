/*
 * Fades a panel in or out by stepping its CanvasGroup alpha once per frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class PanelTransitions : MonoBehaviour
{
    private const float Frames = 10;

    public void Enable()
    {
        // The panel may be inactive here, and an inactive object cannot run coroutines, so the
        // fade runs on a MonoBehaviour of the main camera.
        Camera.main.GetComponent<MonoBehaviour>().StartCoroutine(EnableCoroutine());
    }

    IEnumerator EnableCoroutine()
    {
        gameObject.SetActive(true);
        var group = GetComponent<CanvasGroup>();
        for (var i = 1f; i <= Frames; i++)
        {
            group.alpha = i / Frames;
            yield return new WaitForEndOfFrame();
        }
    }
    
    
    public void Disable()
    {
        StartCoroutine(DisableCoroutine());
    }
    
    IEnumerator DisableCoroutine()
    {
        var group = GetComponent<CanvasGroup>();
        // Steps alpha from 1.0 down to 0.0 over 11 frames and then deactivates the panel. The
        // fade-in steps from 0.1 to 1.0 over 10 frames.
        for (var i = Frames; i >= 0; i--)
        {
            group.alpha = i / Frames;
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
    }
}
