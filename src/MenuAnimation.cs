using UnityEngine;
using UnityEngine.Playables;

public class MenuAnimation : MonoBehaviour
{
    public PlayableDirector[] elements;
    /// <summary>
    /// Static, so it survives scene loads. The directors play only on the first Start of a run.
    /// </summary>
    public static bool Played { get; private set; } = false;

    private void Start()
    {
        if (!Played)
        {
            Played = true;
            foreach (var element in elements)
            {
                element.Play();
            }
        }
    }
}
