/*
 * Static LeanTween helpers: three fade an alpha from its current value to a target with an
 * ease-in-out sine, and ScaleBump snaps an object to a size, then eases it back to unit scale with
 * an overshoot. Each first cancels all tweens on the target's GameObject, so a new call replaces a
 * running one.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;

public class GenericAnimations : MonoBehaviour
{
	public static void FadeText(TextAdapter adapter, float to = 0f, float time = 0.4f)
	{
		if (adapter == null)
			return;
		
		LeanTween.cancel(adapter.gameObject);

		// The color is copied once and only its alpha changes per update, so RGB stays as it was
		// at the start.
		var col = adapter.color;

		LeanTween.value(adapter.gameObject, adapter.color.a, to, time).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
		{
			// Unity's null check stops updates once the target has been destroyed mid-tween.
			if (adapter == null)
				return;
			
			col.a = val;
			adapter.color = col;
		});
	}

	public static void FadeUIImage(Image image, float to = 0f, float time = 0.4f)
	{
		if (image == null)
			return;
		
		LeanTween.cancel(image.gameObject);

		var col = image.color;

		LeanTween.value(image.gameObject, image.color.a, to, time).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
		{
			if (image == null)
				return;
			
			col.a = val;
			image.color = col;
		});
	}

	public static void FadeSpriteRenderer(SpriteRenderer image, float to = 0f, float time = 0.4f)
	{
		if (image == null)
			return;
		
		LeanTween.cancel(image.gameObject);

		var col = image.color;

		LeanTween.value(image.gameObject, image.color.a, to, time).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
		{
			if (image == null)
				return;
			
			col.a = val;
			image.color = col;
		});
	}

    public static void ScaleBump(GameObject go, float bumpSize, float duration)
    {
        LeanTween.cancel(go);
        go.transform.localScale = Vector3.one * bumpSize;
        LeanTween.scale(go, Vector3.one, duration).setEase(LeanTweenType.easeOutBack);
    }
}
