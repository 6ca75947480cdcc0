/*
 * Shows the FloatingBlockScreen singleton on each click of the Button on this GameObject, passing
 * a null first argument and both flags false.
 */
using ColorGarden;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Game
{
    public class ProcessingPurchaseButton : MonoBehaviour
    {
        private Button _button;

        void Start()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            FloatingBlockScreen.instance.Show(null, false, false); 
        }

        
    }
}
