/*
 * A back button view that raises Clicked on press and exposes the button's RectTransform.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.Game
{
    public class TileBackButtonView : AnimatedView, ITileBackButtonView, ITileBackButtonTutorial
    {
        [SerializeField] private Button _backButton;

        public event Action Clicked;

        /// <summary>
        /// The cast holds because UI buttons sit on RectTransforms; it throws otherwise.
        /// </summary>
        public RectTransform Transform => (RectTransform)_backButton.transform;

        private void Awake()
        {
            _backButton.onClick.AddListener(() => Clicked?.Invoke());
        }
    }
}
