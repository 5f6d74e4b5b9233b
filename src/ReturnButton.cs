/*
 * A click sets a static flag. HasToPause returns true once per click and clears the flag as it is
 * read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReturnButton : MonoBehaviour
{
    private static bool _internPause = false;
    public static bool HasToPause
    {
        get
        {
            if (!_internPause) return false;
            _internPause = false;
            return true;
        }
    }
    private void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            _internPause = true;
        });
    }
}
