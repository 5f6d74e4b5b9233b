/*
 * Tracks which child was checked last by setting value to the index of the sender in childs. Each
 * child is subscribed once, in Start.
 */
using System;
using UnityEngine;

public class RadioButtonsParent : MonoBehaviour
{
    public int value;
    public RadioButton[] childs;

    private void Start()
    {
        foreach (var child in childs)
        {
            child.OnChecked += Child_onChecked;
        }
    }

    private void Child_onChecked(object sender, EventArgs e)
    {
        for (var i = 0; i < childs.Length; i++)
        {
            if (sender as RadioButton == childs[i])
                value = i;
        }
    }
}
