/*
 * On Start, writes the localized value for key into the sibling TextAdapter; if no
 * LocalizationManager instance exists yet, the text is left as it is.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Core.LorleNia.Scripts.Engine.Localization
{
    [RequireComponent(typeof(TextAdapter))]
    public class LocalizedText : MonoBehaviour
    {
        public string key;

        private void Start()
        {
            if (LocalizationManager.instance == null)
            {
                return;
            }

            GetComponent<TextAdapter>().text = LocalizationManager.instance.GetLocalizedValue(key);
        }
    }
}
