/*
 * On each enable, grows the object from zero to its remembered scale. If sub-objects are set, it
 * then grows them to unit scale one by one, spread over _fullAppearanceDuration in real time.
 */
using System.Collections;
using UnityEngine;

public class ScaleAppearance : MonoBehaviour
{
	[SerializeField]
	private float _duration = 0.33f;
	[SerializeField]
	private bool _easeBack = true;
	[SerializeField]
	private bool _ignoreTimeScale;
	[SerializeField]
	private float _fullAppearanceDuration = 0.5f;
	[SerializeField]
	private GameObject[] _subObjectsScale;
	
	Vector3 baseScale;

	void Start () 
	{

	}

	void OnEnable()
	{
		// The scale is captured only while it is still unset, so later enables do not capture the
		// zeroed scale.
		if (baseScale == Vector3.zero)
			baseScale = transform.localScale;
		transform.localScale = Vector3.zero;

		LeanTweenType ease = _easeBack ? LeanTweenType.easeOutBack : LeanTweenType.easeOutExpo;
		LeanTween.scale(gameObject, baseScale, _duration).setEase(ease).setIgnoreTimeScale(_ignoreTimeScale);
		
		if (_subObjectsScale.Length is 0)
			return;
		
		StartCoroutine(AnimateSubObjects());
	}

	IEnumerator AnimateSubObjects()
	{
		foreach (GameObject obj in _subObjectsScale)
		{
			obj.transform.localScale = Vector3.zero;
		}
		
		LeanTweenType ease = _easeBack ? LeanTweenType.easeOutBack : LeanTweenType.easeOutExpo;
		for (int i = 0; i < _subObjectsScale.Length; i++)
		{
			// The total is split evenly: 0.5 s over 4 sub-objects waits 0.125 s before each one,
			// the first included.
			yield return new WaitForSecondsRealtime(_fullAppearanceDuration / _subObjectsScale.Length);
			LeanTween.scale(_subObjectsScale[i], Vector3.one, _duration).setEase(ease).setIgnoreTimeScale(_ignoreTimeScale);
		}

	}
}
