/*
 * Pulses an object's scale in a ping-pong loop after a real-time delay, ignoring time scale. With
 * UntilClicked, a Button click stores a PlayerPrefs flag under the object's name and stops the
 * pulse on later runs too.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Breather : MonoBehaviour
{
	public float StartDelay = 2f;
	public float Duration = 0.8f;
	public float ScaleAmount = 1.14f;
	public bool UntilClicked;
	
	
	Vector3 baseScale;

	void Start () 
	{		
		baseScale = transform.localScale;
		if (UntilClicked)
		{
			if (PlayerPrefs.GetInt(gameObject.name, 0) == 1)
			{
				// OnEnable has already started the delay coroutine, and disabling here runs
				// Dismiss, which stops it.
				enabled = false;
				return;
			}
			
			GetComponent<Button>().onClick.AddListener(OnClick);
		}
	}

	void OnEnable()
	{
		StartCoroutine(DelayedStart());
	}

	void OnDisable()
	{		
		Dismiss();
	}

	void Dismiss()
	{
		StopAllCoroutines();
		LeanTween.cancel(gameObject);
		transform.localScale = baseScale;
	}

	void OnClick()
	{
		PlayerPrefs.SetInt(gameObject.name, 1);
		Dismiss();
	}
	
	IEnumerator DelayedStart()
	{
		yield return new WaitForSecondsRealtime(StartDelay);

		Breath();
	}

	void Breath()
	{
		LeanTween.scale(gameObject, Vector3.one * ScaleAmount, Duration).setEase(LeanTweenType.easeInOutSine).setLoopPingPong().setIgnoreTimeScale(true);
	}

}
