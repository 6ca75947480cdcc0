/*
 * Shows a hand hint at a point, turned about the Z axis, using either the point or the swipe
 * graphic. In SetTipOn, the Vector2 sum converts to a Vector3 with z 0. Exactly one of the two
 * graphics ends up active, and the hand is then switched on.
 */
using UnityEngine;

namespace ColorGarden.GameMenu
{
    public class TutorialTipHand : MonoBehaviour
    {
        public enum HandTipType
        {
            Point,
            Swipe
        }

        [SerializeField] private GameObject _point;
        [SerializeField] private GameObject _swipe;

        public void SetTipActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetTipOn(Vector2 position, float rotationDegrees, Vector2 spawnOffset, HandTipType handTipType)
        {
            transform.position = position + spawnOffset;
            transform.localEulerAngles = new Vector3(0f, 0f, rotationDegrees);
            _point.SetActive(handTipType == HandTipType.Point);
            _swipe.SetActive(handTipType == HandTipType.Swipe);
            SetTipActive(true);
        }
    }
}
