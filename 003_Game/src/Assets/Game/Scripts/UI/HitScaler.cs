/*
 * Plays a punch effect: Hit snaps the object to hitSize times the scale saved in Awake, then
 * tweens it back using the custom curve or ease-out sine.
 */
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    public class HitScaler: MonoBehaviour
    {
        [SerializeField] private float animationTime = 0.1f;
        [SerializeField] private float hitSize = 1.1f;
        
        private Vector3 baseScale;

        [SerializeField] private AnimationCurve customCurve;
        [SerializeField] private bool useCustomCurve;

        private AnimationCurve curve;
        
        private void Awake(){
            baseScale = transform.localScale;
        }

        public void Hit(float force = 1f) {
            // Stops any running tween on this object so rapid hits restart from the peak.
            LeanTween.cancel(gameObject);

            // A base scale of 1 with hitSize 1.1 jumps to 1.1, then eases back to 1.
            transform.localScale = baseScale * hitSize;
            if (useCustomCurve)
            {
                LeanTween.scale(gameObject, baseScale, animationTime).setEase(customCurve);    
            }
            else
            {
                LeanTween.scale(gameObject, baseScale, animationTime).setEase(LeanTweenType.easeOutSine);
            }
            
        }
    }
}
