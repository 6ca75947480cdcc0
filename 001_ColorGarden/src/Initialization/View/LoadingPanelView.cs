/*
 * Shows or hides the loading panel by toggling the whole GameObject this component sits on.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using JetBrains.Annotations;
using UnityEngine;

namespace ColorGarden.Initialization.View
{
    public class LoadingPanelView : MonoBehaviour, IView, ILoadingPanelView
    {
        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
