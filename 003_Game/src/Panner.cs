/*
 * Pans a UI target with pointer drags, keeping its local position within a circle of radius
 * _currentMaxDistance around the origin. Drags move it through Pan, which PinchZoom also calls. A
 * drag that ends within bounds starts a coroutine that glides the target further, and any new
 * drag, reset or mode change stops that coroutine first. The static IsPanning flag and PinchZoom's
 * IsPinching are shared between the two components, and LevelLoaded resets the position and the
 * limit.
 */
using System.Collections;
using Assets.Scripts;
using Game.Scripts.Data;
using UnityEngine;
using UnityEngine.EventSystems;

public class Panner : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPanner
{
    public static Panner instance;
    [SerializeField] private Canvas _canvas;
    [SerializeField] private RectTransform _target;
    [SerializeField] private EndDragEventConfig _endDragEventConfig;
    [SerializeField] private Game.Scripts.Game.CustomViews.InteractiveButton resetPositionInteractiveButton;
    [SerializeField] private PinchZoom _canvasZoom;
    private Coroutine _stopDragRoutine;
    /// <summary>
    /// Stays 0 until Reset copies _maxDistance in on a LevelLoaded event.
    /// </summary>
    private float _currentMaxDistance;
    private float _maxDistance = 1400;
    private bool _canPan = true;
    public static bool IsPanning;
    
    [HideInInspector] public bool IsOverflowMaxDistance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        TileManager.instance.LevelLoaded += Reset;
        Debug.Log($"Int Pointer Size : {System.IntPtr.Size}");
    }

    public void ResetZoom()
    {
        StopDragCoroutine();
        _canvasZoom.ResetZoom();
    }

    public void ResetPosition()
    {
        StopDragCoroutine();
        // Blocks drags during the 0.7 s return tween so they can't fight it; the tween's
        // completion re-enables them.
        _canPan = false;
        LeanTween.cancel(_target.gameObject);
        LeanTween.moveLocal(_target.gameObject, Vector3.zero, 0.7f).setEaseInOutQuad().setOnComplete(() =>
        {
            _canPan = true;
        });
    }
    
    public void EnteredGameMode()
    {
        LeanTween.cancel(_target.gameObject);
        StopDragCoroutine();
        _target.localPosition = Vector3.zero;
        IsPanning = false;
        _canvasZoom.Reset();
    }

    private void OnDestroy()
    {
        if (TileManager.instance != null)
            TileManager.instance.LevelLoaded -= Reset;
    }
    
    private void Reset()
    {
        _currentMaxDistance = _maxDistance;
        StopDragCoroutine();
        _target.localPosition = Vector3.zero;
        _canPan = true;
        IsPanning = false;
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        if(!_canPan)
            return;
        
        // Two-finger gestures are handled by PinchZoom, which pans on its own.
        if (!PinchZoom.IsPinching)
            Pan(eventData.delta);
    }
    
    public void Pan(Vector2 deltaPosition)
    {
        Vector3 positionOffset = new Vector3(deltaPosition.x, deltaPosition.y, 0);

        var finalEndPos = _target.localPosition + positionOffset;

        if (finalEndPos.magnitude > _currentMaxDistance)
        {
            // On overflow the target is placed on the circle edge along its current direction
            // rather than the requested one.
            var maxDistancedPos = _target.localPosition.normalized * _currentMaxDistance;
            _target.localPosition = maxDistancedPos;
            IsOverflowMaxDistance = true;
        }
        else
        {
            _target.localPosition = finalEndPos;
            IsOverflowMaxDistance = false;
        } 
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        IsPanning = true;
        StopDragCoroutine();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsPanning = false;
        // A drag that ended clamped gets no glide.
        if (!IsOverflowMaxDistance)
            SmoothlyEndDrag(eventData);
        IsOverflowMaxDistance = false;
    }

    public void SmoothlyEndDrag(PointerEventData eventData)
    {
        Vector3 positionOffset = new Vector3(eventData.delta.x, eventData.delta.y, 0);
        _stopDragRoutine = StartCoroutine(SmoothlyStopDragRoutine(positionOffset));
    }

    /// <summary>
    /// Each frame lerps toward position + last delta × OffsetMultiplier by deltaTime × Speed for
    /// Duration seconds, so motion slows as it nears the target. If one more raw delta would leave
    /// the circle, the target switches to the edge along the current direction.
    /// </summary>
    private IEnumerator SmoothlyStopDragRoutine(Vector3 positionOffset)
    {
        var elapsedTime = 0f;
        var finalPosMaxOffsetDistance = positionOffset * _endDragEventConfig.OffsetMultiplier;
        var finalEndPos = _target.localPosition + finalPosMaxOffsetDistance;

        while (elapsedTime < _endDragEventConfig.Duration)
        {
            var slowedDownOffset = _target.localPosition + positionOffset;
            
            if (slowedDownOffset.magnitude > _currentMaxDistance)
            {
                var maxDistancedPos = _target.localPosition.normalized * _currentMaxDistance;
                finalEndPos = maxDistancedPos;
            }

            _target.localPosition = Vector3.Lerp(_target.localPosition, finalEndPos,
                Time.deltaTime * _endDragEventConfig.Speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing when no glide is running.
    /// </summary>
    public void StopDragCoroutine()
    {
        if (_stopDragRoutine != null)
        {
            StopCoroutine(_stopDragRoutine);
            _stopDragRoutine = null;
        }
    }
}
