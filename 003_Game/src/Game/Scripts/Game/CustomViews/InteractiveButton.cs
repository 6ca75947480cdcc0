/*
 * Wraps one button as an animated view whose click raises Clicked; the listener is attached in
 * Awake.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Game.CustomViews
{
    public class InteractiveButton : AnimatedView, IResetPositionButtonView
    {
        [SerializeField] private Button _resetButton;

        public event Action Clicked;

        private void Awake()
        {
            _resetButton.onClick.AddListener(() => Clicked?.Invoke());
        }
    }
}
