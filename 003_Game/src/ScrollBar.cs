/*
 * Resizes the bar's width as a fraction of the width it had at start, so SetFill(0.5) on a
 * 400-unit bar gives 200; the number keys 1 to 4 set fills of 0, 0.3, 0.5 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScrollBar : MonoBehaviour {

    Image _image;
    RectTransform _rect;
    float _baseSize;
    // Use this for initialization
    void Start()
    {
        _image = GetComponent<Image>();
        _rect = GetComponent<RectTransform>();

        // Recorded once, so each fill is measured against the starting width rather than against
        // the current one.
        _baseSize = _rect.rect.width;


    }

    public void SetFill(float val)
    {
        _rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _baseSize * val);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1)) SetFill(0);
        if (Input.GetKeyDown(KeyCode.Alpha2)) SetFill(0.3f);
        if (Input.GetKeyDown(KeyCode.Alpha3)) SetFill(0.5f);
        if (Input.GetKeyDown(KeyCode.Alpha4)) SetFill(1);
    }
}
