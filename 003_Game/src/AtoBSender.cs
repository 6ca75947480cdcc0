/*
 * Starts flight effects from point A toward the receiver's star targets through the scene's
 * AtoBFxController, one item per target, and reacts when they land.
 */
using QuadeVo.AtoB;
using UnityEngine;

public class AtoBSender : MonoBehaviour
{
	public int Count = 0;
	public BesierPointInput _inputPointA;
	private BezierSegment _segment;
	private BesierPointInput _inputPointB;
	public BesierPointInput CoinPointA;
	[SerializeField] private MotionPresetScriptable _motionPreset;
	[SerializeField] private bool _reverse;
	[SerializeField] private Animator _anim;
	[SerializeField] private string _trigger;
	[SerializeField] private AtoBFxController _controller;
	[SerializeField] private Camera overrideCamera;
	[SerializeField] private bool _destroyWhenDone;

	private void Start()
	{
		// Replaces any Inspector-assigned controller with the first one found in the scene.
		_controller = FindObjectOfType<AtoBFxController>();
	}

	public void StartFx(int starIndex)
	{
		for (int i = 0; i < Count; i++)
		{
			// Uses Count consecutive targets starting at starIndex, so starIndex + Count must not
			// exceed the list size.
			_inputPointB = AtoBReceiver.instance.StarInputs[starIndex + i];

			// overrideCamera, when set, replaces the controller's main camera.
			_segment = AtoBUtiles.CalculateSegment(
				_inputPointA,
				_inputPointB,
				overrideCamera == null ? _controller.MainCamera : overrideCamera,
				_controller.DistanceFromCamera);

			_controller.StartAtoB(1,
				BodyType.Gems.ToString(),
				_segment,
				_motionPreset.Data,
				_reverse,
				OnCompleteItem, OnCompleteAllItems);
		}
	}

	public void StartHarvestingFx(GameObject coin)
	{
		LeanTween.move(coin, AtoBReceiver.instance.CoinInput.Point.transform, 2).setOnComplete(() =>
		{
			coin.SetActive(false);
		});
	}

	public void OnCompleteItem()
	{
		MonoSingleton<GameUIManager>.instance.EnableBackButtons();
		// Raises StarsAdded with 1 once per landed item.
		StarsAdded?.SafeInvoke(1);
	}

	public void OnCompleteAllItems()
	{
		if (_anim != null)
		{
			_anim.SetTrigger(_trigger);
		}

		if (_destroyWhenDone)
		{
			// Destroys this object 0.2 s after the last item lands.
			Destroy(gameObject,.2f);
		}

	}

	public static event System.Action<int> StarsAdded;
}
