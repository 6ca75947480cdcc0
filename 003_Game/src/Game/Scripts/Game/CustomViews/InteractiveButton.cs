using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Game.CustomViews
{
    public class InteractiveButton : MonoBehaviour, IResetPositionButtonView
    {
        [SerializeField] private Button _resetButton;
        [SerializeField] private UIAppearance _appearance;

        public event Action Clicked;

        private void Awake()
        {
            _resetButton.onClick.AddListener(() => Clicked?.Invoke());
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void SetActiveAnimated(bool isActive)
        {
            SetActive(isActive);
            _appearance.Show(isActive);
        }
    }
}
