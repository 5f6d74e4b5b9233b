/*
 * Makes a button act as one member of a radio group. On click it turns every listed button off,
 * then marks itself on and raises OnChecked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RadioButton : MonoBehaviour
{
    public Button[] buttons;
    public bool isOn = false;
    public Sprite on;
    public Sprite off;

    public event EventHandler OnChecked;

    private void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            foreach (var button in buttons)
            {
                button.image.sprite = off;
                // Every entry in buttons needs a RadioButton component, because GetComponent
                // returns null otherwise.
                button.gameObject.GetComponent<RadioButton>().isOn = false;
            }
            
            // This runs after the loop, so the clicked button ends up on even if it also appears
            // in buttons.
            gameObject.GetComponent<Button>().image.sprite = on;
            isOn = true;
            OnChecked?.Invoke(this, EventArgs.Empty);
        });
    }
}
