/*
 * Scene singleton for popups that holds a fade overlay and a container for static popups, and
 * hides the fade in Start so the scene begins without it.
 */
using UnityEngine;
using Zenject;

namespace Game.Scripts.Game.Popups
{
    public class PopupManager : MonoSingleton<PopupManager>, IPopupManager
    {
        [SerializeField] private GameObject _fade;
        [SerializeField] private Transform _staticPopupsContainer;

        public void SetFadeActive(bool isActive)
        {
            _fade.SetActive(isActive);
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
        
        private void Start()
        {
            SetFadeActive(false);
        }
    }
}
