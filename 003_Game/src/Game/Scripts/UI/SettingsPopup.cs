/*
 * IsActive reads and sets the settings panel's own active flag, not this object's. Close hides
 * that panel, and ShowRateUsPopup only ever opens the rate-us popup.
 */
using UnityEngine;

namespace Game.Scripts.UI
{
    public class SettingsPopup : MonoBehaviour, ISettingsPopup
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private GameObject _rateUsPopup;

        public bool IsActive
        {
            get => _panel.activeSelf;
            set => _panel.SetActive(value);
        }

        public void Close() => IsActive = false;

        public void ShowRateUsPopup() => _rateUsPopup.SetActive(true);
    }
}
