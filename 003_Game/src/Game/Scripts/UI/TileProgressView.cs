/*
 * Forwards star and progress requests to two Inspector-assigned components and shows or hides its
 * own GameObject.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Game.Scripts.UI
{
    public class TileProgressView : MonoBehaviour, ITileProgressView, IView
    {
        /// <summary>
        /// Both fields are set in the Inspector, and the methods below use them with no null check.
        /// </summary>
        [SerializeField] private StarComponent _starComponent;
        [SerializeField] private StarProgression _starsProgress;

        public void AddStars(int amount, bool animate = false)
        {
            // Passes the amount and animate flag through unchanged, always with 0 as the third
            // argument.
            _starComponent.SetActiveStars(amount, animate, 0);
        }
        
        public void SetStarsProgress(float value)
        {
            _starsProgress.SetProgress(value);
        }

        public void SetActive(bool isActive)
        {
            // Toggles the whole GameObject this view is attached to.
            gameObject.SetActive(isActive);
        }
    }
}
