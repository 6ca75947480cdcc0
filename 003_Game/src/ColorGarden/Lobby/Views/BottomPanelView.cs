/*
 * Forwards the buttons' VIP click as a VipPopupShown event tagged "VIP Button", and shows or hides
 * the buttons through Show and Hide animator triggers. It records the current state so that
 * repeated requests do nothing. Awake subscribes to the buttons, so the LobbyButtons reference
 * must be assigned in the inspector.
 */
using System;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    public class BottomPanelView : MonoBehaviour, IBottomPanelView, IVipPopupEvent
    {
        [SerializeField] private Animator animator;
        
        [SerializeField] RectTransform _galleryButton;
        public RectTransform GalleryButton => _galleryButton;

        [SerializeField] LobbyButtons _lobbyButtons;
        public LobbyButtons Buttons => _lobbyButtons;
        
        /// <summary>
        /// Starts true, so a first UpdateLobbyButtons(true) sets no trigger. As a public field,
        /// Unity serializes it, so the inspector value can change the starting state.
        /// </summary>
        public bool ButtonsAreShown = true;
        
        public event Action<string> VipPopupShown;
        
        private void Awake()
        {
            Buttons.VipClicked += ButtonsOnVipClicked;
        }
        
        private void ButtonsOnVipClicked()
        {
            VipPopupShown?.Invoke("VIP Button");
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
        
        bool _boxIsAvailable;
        
        public void UpdateLobbyButtons(bool show)
        {
            // Two Hide calls in a row set only one trigger, because the second call matches the
            // state saved below and returns here.
            if (show == ButtonsAreShown)
            {
                return;
            }
            
            if (show)
            {
                animator.SetTrigger("Show");
            }
            else
            {
                
                animator.SetTrigger("Hide");
            }
            ButtonsAreShown = show;
        }
    }
}
