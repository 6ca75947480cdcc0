/*
 * A full-screen overlay that blocks input during loading or processing by fading a CanvasGroup in
 * and out with LeanTween. Show sets the look for loading or processing, turns on raycast blocking,
 * then fades alpha from 0 to 1 or sets it at once. Hide fades alpha back to 0, and only when that
 * fade completes does it stop blocking raycasts and deactivate the object. Both fades tween on
 * this gameObject, so LeanTween.cancel(gameObject) stops whichever one is running.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden
{
    public class FloatingBlockScreen : MonoSingleton<FloatingBlockScreen>, IFloatingBlockView
    {
        public bool IsShown { get; private set; }
        public float FadeTime => _fadeTime;

        [SerializeField] private TextMeshProUGUI _loadingLabel;
        [SerializeField] private GameObject _background;
        [SerializeField] private CanvasGroup _blockCanvas;
        [SerializeField] private float _fadeTime;
        [SerializeField] private GameObject _fadeBack;

        /// <summary>
        /// Captured in Start and restored for loading mode; processing mode uses a clear background
        /// with _fadeBack shown instead.
        /// </summary>
        private Color _defaultColor;
        private int _numberPoints = 1;

        private void Start()
        {
            _background.gameObject.SetActive(true);
            _defaultColor = _background.GetComponent<Image>().color;
        }

        private void InitItemsValues(bool isLoading)
        {
            _background.GetComponent<Image>().color = isLoading ? _defaultColor : Color.clear;
            _loadingLabel.text = isLoading ? "Loading" : "Processing";
            _fadeBack.SetActive(!isLoading);
        }

        public void Show(Action onDone = null, bool immediate = false, bool isLoading = true)
        {
            InitItemsValues(isLoading);
            _blockCanvas.blocksRaycasts = true;
            _blockCanvas.interactable = false;
            gameObject.SetActive(true);

            // Coming from hidden, this cancels a Hide fade still running, so its completion cannot
            // deactivate the overlay after this Show.
            if (!IsShown)
                LeanTween.cancel(gameObject);
            IsShown = true;
            // An overlay already fully opaque needs no fade, so the callback runs at once.
            if (_blockCanvas.alpha == 1f)
            {
                AnimationUtils.SafeInvoke(onDone);
                return;
            }
            _blockCanvas.alpha = 0;
            if (!immediate)
            {
                LeanTween.value(gameObject, 0f, 1f, _fadeTime)
                    .setOnUpdate((float val) => { _blockCanvas.alpha = val; })
                    .setOnComplete(() => { AnimationUtils.SafeInvoke(onDone); });
            }
            else
            {
                LeanTween.cancel(gameObject);
                _blockCanvas.alpha = 1;
                AnimationUtils.SafeInvoke(onDone);
            }
        }

        public void Hide()
        {
            _blockCanvas.alpha = 1f;
            _blockCanvas.blocksRaycasts = true;
            _blockCanvas.interactable = false;

            LeanTween.value(gameObject, 0f, 1f, _fadeTime)
                .setOnUpdate((float val) => { _blockCanvas.alpha = 1f - val; })
                .setOnComplete(() =>
                {
                    _blockCanvas.alpha = 0;
                    _blockCanvas.blocksRaycasts = false;
                    gameObject.SetActive(false);
                });

            // Cleared as soon as the fade starts, not when it finishes, so a Show during the fade
            // sees the overlay as hidden.
            IsShown = false;
        }

        /// <summary>
        /// Isometric offset from the origin, where x adds 128 and z subtracts 128 horizontally. For
        /// example, x=30 and z=0 gives (0, 2220). The y terms use integer division, unlike the
        /// float x terms. The Vector2 result converts to a Vector3 with z = 0.
        /// </summary>
        public Vector3 GetBlockPosition(int x, int z)
        {
            Vector2 pos = Vector3.zero;
            pos.x -= (30 - x) * 256 / 2f;
            pos.x += z * 256 / 2f;

            pos.y += x * 296 / 4;
            pos.y -= z * 296 / 4;

            return pos;
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}
