/*
 * Gives one text and colour API over either a TextMeshProUGUI or a legacy Text on the same
 * GameObject. TextMeshPro wins when both are present. Each property access calls GetComponent
 * again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class TextAdapter : MonoBehaviour
    {
        private TextMeshProUGUI TmpText => GetComponent<TextMeshProUGUI>();
        private Text UiText => GetComponent<Text>();
        /// <summary>
        /// Unity's overloaded != treats a missing component as null, so this falls back to Text.
        /// </summary>
        private Graphic Target => TmpText != null ? TmpText : UiText;

        public string text
        {
            set
            {
                if (TmpText != null)
                {
                    TmpText.text = value;
                }
                else
                {
                    // One of the two components must exist, or UiText is null here.
                    UiText.text = value;
                }
            }
        }

        public Color color
        {
            get { return Target.color; }
            set { Target.color = value; }
        }
    }
}
