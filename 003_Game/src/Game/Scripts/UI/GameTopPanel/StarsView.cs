/*
 * Writes a star count into a single label as plain integer text.
 */
using TMPro;
using UnityEngine;

namespace Game.Scripts.UI.GameTopPanel
{
    public class StarsView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _starsAmount;

        public void SetStars(int amount)
        {
            _starsAmount.text = amount.ToString();
        }
    }
}
