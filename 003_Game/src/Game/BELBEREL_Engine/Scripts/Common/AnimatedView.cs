/*
 * The base class for views that can be switched on or off directly, or together with a
 * UIAppearance show or hide. SetActiveAnimated sets the active state before calling Show with the
 * same flag.
 */
using UnityEngine;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public abstract class AnimatedView : MonoBehaviour, IAnimatedView
    {
        [SerializeField] private UIAppearance _appearance;

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void SetActiveAnimated(bool isActive)
        {
            SetActive(isActive);
            _appearance.Show(isActive);
        }
    }
}
