/*
 * Shows the number of stars in a text field and starts the unlock animation by setting the
 * "OpenLock" animator trigger. HandleStartAnimation raises AnimationStarted.
 * HandleMapUnlockAnimationCompleted hides the popup and then raises Closed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public class MapUnlockAnimatedPopup : MonoBehaviour, IView, IMapUnlockAnimatedPopup, IPopup
    {
        public event Action Closed;
        public event Action Submitted;
        public event Action AnimationStarted;

        private const string OpenPopupAnimationTrigger = "OpenLock";

        [Header("Animators:")]
        [SerializeField] private Animator _animator;
        
        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _starsAmount;

        /// <summary>
        /// Write-only: it sets the displayed text directly, and no value is kept for reading back.
        /// </summary>
        public string StarsAmount
        {
            set => _starsAmount.text = value;
        }

        public void PlayOpenAnimation() => 
            _animator.SetTrigger(OpenPopupAnimationTrigger);

        public void HandleMapUnlockAnimationCompleted()
        {
            // Hides the popup before raising Closed, so listeners already see it inactive.
            SetActive(false);
            
            Closed?.Invoke();
        }

        public void HandleStartAnimation() => 
            AnimationStarted?.Invoke();

        public void SetActive(bool isActive) => 
            gameObject.SetActive(isActive);
    }
}
