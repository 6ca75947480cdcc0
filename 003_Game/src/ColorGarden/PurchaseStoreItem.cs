using TMPro;

using UnityEngine;


namespace ColorGarden
{
    public class PurchaseStoreItem : MonoBehaviour
    {
        #region Unity Inspector Variables

        [SerializeField] private TextMeshProUGUI _amountLabel;

        [SerializeField] private TextMeshProUGUI _priceLabel;

        #endregion


        #region Public Methods

        public void SetAmount(string amountText)
        {
            _amountLabel.text = amountText;
        }

        #endregion

    }
}
