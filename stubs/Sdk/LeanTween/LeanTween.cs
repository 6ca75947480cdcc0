// Stand-in for the LeanTween tweening library: tweens advanced every frame by a hidden runner object, with real easing formulas.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    easeInOutSine,
    easeOutSine,
    easeOutBack,
    easeOutExpo
}

public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static Runner _runner;

    public static void cancel(GameObject gameObject)
    {
        _tweens.RemoveAll(t => t.GameObject == gameObject);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, (tween, r) => tween.OnUpdateFloat?.Invoke(from + (to - from) * r));
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        return Add(gameObject, time, (tween, r) => tween.OnUpdateVector2?.Invoke(from + (to - from) * r));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var transform = gameObject.transform;
        var from = transform.localScale;
        return Add(gameObject, time, (_, r) => transform.localScale = Vector3.LerpUnclamped(from, to, r));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var transform = gameObject.transform;
        var from = transform.localPosition;
        return Add(gameObject, time, (_, r) => transform.localPosition = Vector3.LerpUnclamped(from, to, r));
    }

    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        var transform = gameObject.transform;
        var from = transform.position;
        return Add(gameObject, time, (_, r) => transform.position = Vector3.LerpUnclamped(from, to.position, r));
    }

    private static LTDescr Add(GameObject gameObject, float time, Action<LTDescr, float> apply)
    {
        if (!_runner)
        {
            var runnerObject = new GameObject("~LeanTween");
            GameObject.DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<Runner>();
        }
        var tween = new LTDescr(gameObject, time, apply);
        _tweens.Add(tween);
        return tween;
    }

    private class Runner : MonoBehaviour
    {
        private void Update()
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween) && (!tween.GameObject || tween.Advance()))
                {
                    _tweens.Remove(tween);
                }
            }
        }
    }
}

public class LTDescr
{
    private readonly float _time;
    private readonly Action<LTDescr, float> _apply;
    private Func<float, float> _ease = t => t;
    private float _passed;
    private bool _loopPingPong;
    private Action _onComplete;

    internal readonly GameObject GameObject;
    internal Action<float> OnUpdateFloat;
    internal Action<Vector2> OnUpdateVector2;

    internal LTDescr(GameObject gameObject, float time, Action<LTDescr, float> apply)
    {
        GameObject = gameObject;
        _time = time;
        _apply = apply;
    }

    // Moves the tween on by this frame's time; true once it has finished.
    internal bool Advance()
    {
        _passed += Time.deltaTime;
        float progress = _time > 0f ? _passed / _time : 1f;
        if (_loopPingPong)
        {
            progress %= 2f;
            _apply(this, _ease(progress > 1f ? 2f - progress : progress));
            return false;
        }
        bool finished = progress >= 1f;
        _apply(this, finished ? 1f : _ease(progress));
        if (finished)
        {
            _onComplete?.Invoke();
        }
        return finished;
    }

    private LTDescr Ease(Func<float, float> ease)
    {
        _ease = ease;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType) => easeType switch
    {
        LeanTweenType.easeInOutSine => Ease(t => (1f - MathF.Cos(MathF.PI * t)) / 2f),
        LeanTweenType.easeOutSine => Ease(t => MathF.Sin(t * MathF.PI / 2f)),
        LeanTweenType.easeOutBack => Ease(t => 1f + 2.70158f * MathF.Pow(t - 1f, 3f) + 1.70158f * MathF.Pow(t - 1f, 2f)),
        LeanTweenType.easeOutExpo => setEaseOutExpo(),
        _ => throw new ArgumentOutOfRangeException(nameof(easeType))
    };

    public LTDescr setEase(AnimationCurve curve) => Ease(curve.Evaluate);

    public LTDescr setEaseInOutCubic() => Ease(t => t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(2f - 2f * t, 3f) / 2f);

    public LTDescr setEaseInOutQuad() => Ease(t => t < 0.5f ? 2f * t * t : 1f - MathF.Pow(2f - 2f * t, 2f) / 2f);

    public LTDescr setEaseOutCirc() => Ease(t => MathF.Sqrt(1f - (t - 1f) * (t - 1f)));

    public LTDescr setEaseInCirc() => Ease(t => 1f - MathF.Sqrt(1f - t * t));

    public LTDescr setEaseOutExpo() => Ease(t => 1f - MathF.Pow(2f, -10f * t));

    public LTDescr setEaseOutElastic() => Ease(t => MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * 2f * MathF.PI / 3f) + 1f);

    /// <summary>
    /// The flag is ignored here: every tween advances by Time.deltaTime and so follows the time
    /// scale, unlike LeanTween, where true makes the tween run on unscaled time.
    /// </summary>
    public LTDescr setIgnoreTimeScale(bool ignoreTimeScale) => this;

    public LTDescr setLoopPingPong()
    {
        _loopPingPong = true;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        OnUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector2> onUpdate)
    {
        OnUpdateVector2 = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }
}
