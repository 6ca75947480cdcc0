/*
 * Maps Unity's Awake and OnDestroy onto OnHyperAwake and OnHyperDestroy. Awake is private and not
 * virtual, and a subclass overriding OnDestroy must call base to keep OnHyperDestroy running.
 */
using UnityEngine;

namespace Assets.Core.LorleNia.Scripts.UnityObjects
{
    public abstract class HyperBehaviour<TConfig> : MonoBehaviour
    {
        private void Awake()
        {
            OnHyperAwake();
        }

        protected virtual void OnDestroy()
        {
            OnHyperDestroy();
        }

        protected abstract void OnHyperAwake();

        protected abstract void OnHyperDestroy();
    }
}
