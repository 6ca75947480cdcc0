/*
 * Each frame, in edit mode too, counter-rotates the sprite against the main camera. It then sets
 * the sprite's alpha from how the compared object's forward lines up with the camera's
 * forward-plus-right direction, shaped by a curve and scaled by power.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class DotProductAlpha : MonoBehaviour
{
    [SerializeField]
    private Transform _comparedObject;
    SpriteRenderer _renderer;
    [Range(0f, 1f)]
    [SerializeField]
    private float _offset;
    [SerializeField]
    private AnimationCurve _alphaCurve;

    [SerializeField]
    private float power = 0.5f;
    
    
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if(_comparedObject == null || Camera.main == null)
        {
            return;
        }

        var oldColor = _renderer.color;

        transform.rotation = Quaternion.Inverse(Camera.main.transform.rotation);

        var dir = Camera.main.transform.forward + Camera.main.transform.right;
        // dir has length about 1.41, so the dot lies in about ±1.41 and value in about -0.21 to
        // 1.21 before the offset and the % 1 wrap.
        float value = Vector3.Dot(dir, _comparedObject.forward) / 2f + 0.5f;
        
        oldColor.a = _alphaCurve.Evaluate((value + _offset) % 1f) * power;

        if (oldColor.a < 0.15f)
        {
        	oldColor.a = 0f;
        }

        _renderer.color = oldColor;
    }
}
