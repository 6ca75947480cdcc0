/*
 * Drives a tutorial overlay that blocks either the whole screen or only the top bar. It can leave
 * one target open, whose click runs a stored callback. Block sets the mode and target.
 * TakesPointer then decides, for each press, whether the overlay swallows it. The Rect helpers
 * give the target's screen-space rectangle for placing the hint hand.
 */
using System;
using UnityEngine;

namespace ColorGarden.GameMenu
{
    public class TutorialBlocker : MonoBehaviour
    {
        [SerializeField] private GameObject _fullBlocker;
        [SerializeField] private GameObject _topBarBlocker;
        [SerializeField] private RectTransform _topBar;
        [SerializeField] private TutorialTipHand _tutorialHand;

        /// <summary>
        /// Set only by Block; BlockEverything and BlockTopBar clear both fields, so those modes
        /// leave no opening.
        /// </summary>
        private Transform _target;
        private Action _targetClick;

        public TutorialTipHand TutorialHand => _tutorialHand;

        public void BlockEverything()
        {
            Block(true, null, null);
        }

        public void BlockTopBar()
        {
            Block(false, null, null);
        }

        /// <summary>
        /// Keeps _target and _targetClick, but TakesPointer returns false while the object is
        /// inactive.
        /// </summary>
        public void SetBlockerOff()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the full blocker with blockTarget as the only opening, and returns blockTarget's
        /// rectangle for placing the hint.
        /// </summary>
        public Rect BlockAllElse(RectTransform blockTarget, Action blockTargetClick)
        {
            Block(true, blockTarget, blockTargetClick);
            return GetRectToHint(blockTarget);
        }

        public Vector3 GetWorldPos(RectTransform objectRectTrans, Transform canvasRoot, Camera canvasCamera)
        {
            // Without a camera the world position is returned unchanged, as on an overlay canvas
            // where it already equals screen pixels.
            return canvasCamera != null ? canvasCamera.WorldToScreenPoint(objectRectTrans.position) : objectRectTrans.position;
        }

        public Rect GetRectToHint(RectTransform target)
        {
            // Size in world units comes from rect size times lossyScale; the pivot then shifts to
            // the bottom-left corner. For width 200, scale 0.5, pivot x 0.5 and position x 300:
            // the width becomes 100 and the left edge 300 − 50 = 250.
            var size = new Vector2(target.rect.width * target.lossyScale.x, target.rect.height * target.lossyScale.y);
            return new Rect(target.position.x - size.x * target.pivot.x, target.position.y - size.y * target.pivot.y, size.x, size.y);
        }

        // Input asks this before a tap or a drag reaches the object under it: true when the blocker takes it; only a tap on the target runs the target's click.
        public bool TakesPointer(Transform pressed, bool isTap)
        {
            if (!gameObject.activeInHierarchy)
            {
                return false;
            }
            // A press anywhere in the target's hierarchy is let through when there is no callback,
            // so the target handles it itself. With a callback, the blocker consumes the press and
            // runs the callback only for a tap, so drags on the target are swallowed.
            if (_target != null && IsWithin(pressed, _target))
            {
                if (_targetClick == null)
                {
                    return false;
                }
                if (isTap)
                {
                    _targetClick();
                }
                return true;
            }
            // Outside the target, full mode blocks everything; top-bar mode blocks only presses
            // inside _topBar's hierarchy.
            return _fullBlocker.activeSelf || IsWithin(pressed, _topBar);
        }

        private void Block(bool everything, RectTransform target, Action targetClick)
        {
            // Activates itself first so TakesPointer's activeInHierarchy check can pass; the two
            // blocker objects are always set opposite to each other.
            gameObject.SetActive(true);
            _fullBlocker.SetActive(everything);
            _topBarBlocker.SetActive(!everything);
            _target = target;
            _targetClick = targetClick;
        }

        /// <summary>
        /// Walks up from tapped through its parents. It is true when tapped is root itself or any
        /// descendant of it, and false for null.
        /// </summary>
        private static bool IsWithin(Transform tapped, Transform root)
        {
            for (var t = tapped; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
