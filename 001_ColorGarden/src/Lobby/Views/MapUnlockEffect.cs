/*
 * Hides or shows either just the assigned visual child, through SetEffectActive, or the whole
 * object including that child, through SetActive.
 */
using UnityEngine;

using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views
{
    public class MapUnlockEffect : MonoBehaviour, IView, IMapUnlockEffect
    {
        [SerializeField] private GameObject _visual;
        
        public void SetEffectActive(bool isActive)
        {
            _visual.SetActive(isActive);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
