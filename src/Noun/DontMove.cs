/*
 * Pins the object to the world position it had at Awake and restores it every frame, so parent
 * movement, layout or dragging cannot shift it.
 */
using System;
using BetterPlayerPrefs;
using DranoNex;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Noun;
using Unity.Mathematics;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using Random = System.Random;

namespace Noun
{
    public class DontMove : MonoBehaviour
    {
        private Vector3 _position;

        private void Awake()
        {
            _position = transform.position;
        }

        private void Update()
        {
            transform.position = _position;
        }
    }
}
