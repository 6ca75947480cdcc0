using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden
{
    public class ShareButton : MonoBehaviour, IShareTileButton
    {
        [SerializeField] private Button _shareButton;
        [SerializeField] private TextMeshProUGUI _rewardLabel;
        [SerializeField] private UIAppearance _appearance;

        public event Action Clicked;

        public bool IsInteractable
        {
            set => _shareButton.interactable = value;
        }

        public long ShareReward
        {
            set => _rewardLabel.text = value.ToString();
        }

        private void Awake()
        {
            _shareButton.onClick.AddListener(() => Clicked?.Invoke());
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void SetActiveAnimated(bool isActive)
        {
            SetActive(isActive);
            _appearance.Show(isActive);
        }
    }
}
