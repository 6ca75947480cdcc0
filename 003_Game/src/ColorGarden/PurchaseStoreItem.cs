/*
 * A Unity UI component for one store entry, with labels and a buy button assigned in the
 * inspector; other code reaches the button through BuyButton.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;


namespace ColorGarden
{
    public class PurchaseStoreItem : MonoBehaviour
    {
        #region Unity Inspector Variables

        [SerializeField] private TextMeshProUGUI _amountLabel;

        [SerializeField] private TextMeshProUGUI _priceLabel;

        [SerializeField] private Button _buyButton;

        #endregion


        #region Public Methods

        public Button BuyButton => _buyButton;

        public void SetAmount(string amountText)
        {
            // Writes the given text as passed, with no formatting applied here.
            _amountLabel.text = amountText;
        }

        #endregion

    }
}
