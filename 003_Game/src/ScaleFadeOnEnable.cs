/*
 * On each enable, grows the object from zero to _scaleTo times unit scale while fading the image's
 * alpha from 1 to 0 on the same eased value; tweens are cancelled on re-enable and on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleFadeOnEnable : MonoBehaviour
{
	[SerializeField]
	private Image _imageToFade;
	[SerializeField]
	private float _duration = 2f;
	[SerializeField]
	private float _scaleTo = 3f;

	void OnEnable()
	{
		LeanTween.cancel(gameObject);
		
		transform.localScale = Vector3.zero;
		Color color = _imageToFade.color;

		LeanTween.value(gameObject, 0f, 1f, _duration).setEaseOutExpo().setOnUpdate((float val) =>
		{
			transform.localScale = Vector3.one * val * _scaleTo;
			color.a = 1f - val;
			_imageToFade.color = color;
		});
	}

	void OnDestroy()
	{
		LeanTween.cancel(gameObject);
	}

}
