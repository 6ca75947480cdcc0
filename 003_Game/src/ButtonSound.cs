/*
 * Raises the static ButtonPressed event through AnimationUtils.SafeInvoke whenever the required
 * Button on this object is clicked, and removes its listener on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour
{
    private Button _button;

    public static event System.Action ButtonPressed;

    private void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClicked);
    }

    private void OnClicked()
    {
        AnimationUtils.SafeInvoke(ButtonPressed);
    }

    private void OnDestroy()
    {
        if (_button != null) _button.onClick.RemoveListener(OnClicked);
    }
}
