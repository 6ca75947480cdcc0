/*
 * A share button view: it raises Clicked on press, and callers can enable or disable it. It shows
 * the share reward as plain text. Both properties are write-only; the Clicked listener is attached
 * in Awake.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden
{
    public class ShareButton : AnimatedView, IShareTileButton
    {
        [SerializeField] private Button _shareButton;
        [SerializeField] private TextMeshProUGUI _rewardLabel;

        public event Action Clicked;

        public bool IsInteractable
        {
            set => _shareButton.interactable = value;
        }

        public long ShareReward
        {
            set => _rewardLabel.text = value.ToString();
        }

        private void Awake()
        {
            _shareButton.onClick.AddListener(() => Clicked?.Invoke());
        }
    }
}
