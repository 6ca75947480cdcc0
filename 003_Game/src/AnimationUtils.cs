/*
 * Runs coroutine animations that fly items along a Bezier segment. StartAnimationProcesses
 * launches one AnimationProcess per item on the given MonoBehaviour, staggered by the motion
 * data's start delay. It then waits on a shared list that each process shrinks by one entry when
 * it ends. AnimationProcess picks a randomized offset, duration, angles and scale from MotionData,
 * then lets EvalueteValue feed it a 0–1 progress every frame, which it remaps through the data's
 * curves to place, scale and turn the item. The SafeInvoke extensions let any callback be null.
 */
using QuadeVo.AtoB;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
                
public static class AnimationUtils
{
    private const int DEBUG_DRAW_BEZIER_STEPS = 20;
           
    /// <summary>
    /// Reports time/duration before advancing time, so the first frame reports 0, and the final
    /// value is always an explicit 1. With duration 2 and 0.5 s frames the calls are 0, 0.25, 0.5,
    /// 0.75, then 1. A duration of 0 or less skips the loop and only reports 1.
    /// </summary>
    public static IEnumerator EvalueteValue(float duration, Action<float> onProgress, Action onComplete = null)
    {
        var time = 0f;
        float val = 0;
        while (time < duration)
        {
            val = time / duration;
            onProgress(val);
            time += Time.deltaTime;
            yield return null;
        }
        onProgress(1);
        onComplete.SafeInvoke();
        yield break;
    }
    
    public static IEnumerator StartAnimationProcesses(AtoBItem[] items, BezierSegment segment, MotionData motionData, MonoBehaviour mono, Action<AtoBItem> onReleaseItem, bool reverse = false, Action onCompleteItem = null, Action onCompleteAllItems = null)
    {
        // Works as a countdown where only its Count matters: it holds one entry per item, and each
        // finished process removes one entry, so an empty list means every item is done. An empty
        // items array finishes at once.
        List<bool> coroutinsHolder = new List<bool>();
        for (int count = 0; count < items.Length; count++)
        {
            coroutinsHolder.Add(false);
        }

        foreach (var item in items)
        {
            mono.StartCoroutine(AnimationProcess(item, segment, motionData, mono, coroutinsHolder, onReleaseItem, onCompleteItem, reverse));
            // The delay also follows the last item, before the wait below starts.
            if (motionData.StartDelay > 0)
            {
                yield return new WaitForSeconds(motionData.StartDelay);
            }
            
        }
        while (coroutinsHolder.Count > 0)
        {
            yield return null;
        }
        onCompleteAllItems.SafeInvoke();
        yield return null;
    }

    public static IEnumerator AnimationProcess(AtoBItem item, BezierSegment biser, MotionData motionData, MonoBehaviour mono, List<bool> coroutinsHolder, Action<AtoBItem> onReleaseItem, Action onComplete = null,  bool reverse = false)
    {
        if (item == null)
        {
            coroutinsHolder.RemoveAt(0);
            yield break;
        }
        
        item.gameObject.SetActive(true);
        
        var randomizedXOffset = motionData.RandomizedRightOffset();
        var randomizeDuration = motionData.RandomizedDuration();
        var startAngle = Vector3.forward * motionData.RandomizedStartAngle();
        var destinationAngle = startAngle + Vector3.forward * motionData.RandomizedDestinationAngle();
        var scaleStart = Vector3.one * motionData.ScaleStart;
        var scaleEnd = Vector3.one * motionData.ScaleEnd;

        var startRotation = biser.EvaluateRotation(0);
        
        yield return mono.StartCoroutine(EvalueteValue(randomizeDuration, progress =>
        {
            // With the default linear remap, reverse makes the item travel from point B back to
            // point A.
            if (reverse)
            {
                progress = 1 - progress;
            }

            var rotationMutiplier = motionData.CurveRotationRemap.Evaluate(progress);
            var xOffsetMultiplier = motionData.CurveXOffset.Evaluate(progress);
            var progressRemap = motionData.CurveProgressRemap.Evaluate(progress);

            item.RotationOffset.localEulerAngles = Vector3.Lerp(startAngle, destinationAngle, rotationMutiplier);
            item.BodyHolder.localPosition = Vector3.right * (randomizedXOffset * xOffsetMultiplier);
            item.BodyHolder.localScale = Vector3.Lerp(scaleStart, scaleEnd, progressRemap);
            
            biser.UpdatePointB(); //keeping track of the moving targets
            item.transform.position = biser.EvaluatePosition(progressRemap);
            
            // A zero target angle means no rotation: the item, its offset holder and its body are
            // reset to identity every frame, which also discards the spin set above.
            if (motionData.RotationTargetAngle != 0)
            {
                item.transform.rotation = Quaternion.Lerp(startRotation,  biser.EvaluateRotation(progressRemap), motionData.CurveFallowDirection.Evaluate(progressRemap));
            }
            else
            {
                item.transform.localRotation = item.RotationOffset.transform.localRotation = item.BodyHolder.localRotation = Quaternion.Euler(Vector3.zero);
            }
            
            if (Application.isEditor)
            {
                DebugDrawBiser(biser, DEBUG_DRAW_BEZIER_STEPS);
            }
            
        }));
        
        coroutinsHolder.RemoveAt(0);
        onReleaseItem.SafeInvoke(item);
        onComplete.SafeInvoke();
    }

    private static void DebugDrawBiser(BezierSegment biser, int steps)
    {
        Debug.DrawLine(biser.PointA.Point, biser.PointA.Tangent, Color.green);
        Debug.DrawLine(biser.PointB.Point, biser.PointB.Tangent, Color.green);
                
        var prev = biser.PointA.Point;
        for (int count = 0; count < steps; count++)
        {
            var t = (float)count / steps;
            var pos = biser.EvaluatePosition(t);
            Debug.DrawLine(prev, pos, Color.blue);
            prev = pos;
        }
    }
    
    public static void SafeInvoke(this Action action)
    {
        action?.Invoke();
    }
    
    public static void SafeInvoke<T>(this Action<T> action, T parameter)
    {
        action?.Invoke(parameter);
    }

}
