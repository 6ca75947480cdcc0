/*
 * Tunable settings for one item's flight, with helpers that apply random spread to the base
 * values.
 */
using System;
using QuadeVo.AtoB;
using UnityEngine;

[Serializable]
public class MotionData
{
	[Header("MOVE")]
	[Range(0,10)]
	public float MaxMotionRadius = 1;
	[Range(0,1)]
	public float RandomizeMotionRadius = 1;

	[Header("DURATION")]
	[Range(0,20)]
	public float Duration = 3;
	[Range(0,1)]
	public float RandomizeDuration = 0;
	[Range(0,1)]
	public float StartDelay = 0;
	
	[Header("SCALE")]
	[Range(0,10)]
	public float ScaleStart = 3;
	[Range(0,3)]
	public float ScaleEnd = 1;

	[Header("ROTATION")]
	[Range(0,360)]
	public float StartRandomAngle = 360;
	[Range(0,360)]
	public float StartAngleOffset = 0;
	[Range(0,1440)]
	public float RotationTargetAngle = 0;
	[Range(0,1)]
	public float RandomizeRotationTarget = 0;
	
	[Header("CURVES")]
	public AnimationCurve CurveXOffset = AnimationCurve.Linear(0, 0, 1, 0);
	public AnimationCurve CurveProgressRemap = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve CurveFallowDirection = AnimationCurve.Linear(0, 1, 1, 1);
	public AnimationCurve CurveRotationRemap = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// Each randomized value is the base minus a random amount of up to base × fraction, so a
	/// fraction of 0 gives the base unchanged.
	/// </summary>
	public float RandomizedRightOffset()
	{
		return MaxMotionRadius - UnityEngine.Random.Range(0, MaxMotionRadius * RandomizeMotionRadius);
	}
	
	/// <summary>
	/// Example: Duration 3 with RandomizeDuration 0.5 gives a value between 1.5 and 3.
	/// </summary>
	public float RandomizedDuration()
	{
		return Duration - UnityEngine.Random.Range(0, Duration * RandomizeDuration);
	}

	/// <summary>
	/// Adds the fixed offset to a random angle between 0 and StartRandomAngle.
	/// </summary>
	public float RandomizedStartAngle()
	{
		return UnityEngine.Random.Range(0, StartRandomAngle) + StartAngleOffset;
	}
	
	public float RandomizedDestinationAngle()
	{
		return RotationTargetAngle - UnityEngine.Random.Range(0, RotationTargetAngle * RandomizeRotationTarget);
	}
}
