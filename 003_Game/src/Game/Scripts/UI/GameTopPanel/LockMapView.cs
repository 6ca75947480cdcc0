/*
 * Lock overlay that shows available over required stars, for example 7 and 10 as "7/10", and can
 * hide or show itself.
 */
using TMPro;
using UnityEngine;

namespace Game.Scripts.UI.GameTopPanel
{
    public class LockMapView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _starsAmount;

        public void SetStarsAmount(int availableStars, int requiredStars)
        {
            _starsAmount.text = $"{availableStars}/{requiredStars}";
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
