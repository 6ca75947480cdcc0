using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.Game
{
    public class TileBackButtonView : MonoBehaviour, ITileBackButtonView, ITileBackButtonTutorial
    {
        [SerializeField] private Button _backButton;
        [SerializeField] private UIAppearance _appearance;

        public event Action Clicked;

        public RectTransform Transform => (RectTransform)_backButton.transform;

        private void Awake()
        {
            _backButton.onClick.AddListener(() => Clicked?.Invoke());
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void SetActiveAnimated(bool isActive)
        {
            SetActive(isActive);
            _appearance.Show(isActive);
        }
    }
}
