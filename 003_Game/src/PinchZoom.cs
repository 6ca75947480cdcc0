/*
 * Zooms a canvas with two-finger pinches by changing its scaleFactor, and pans through Panner at
 * the same time. The base scale is read from the canvas on Start. Level loads snap back to it, and
 * entering the game screen starts at twice the base and tweens back down. IsPinching is static,
 * and Panner reads it to ignore single-pointer drags during a pinch.
 */
using Assets.Scripts;
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    public static PinchZoom instance;
    public float zoomSpeed = 0.21f;
    public Canvas canvas;
    public float _baseScale;
    [SerializeField] private Panner _panner;
    private bool _canZoom = true;
    public static bool IsPinching;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        TileManager.instance.LevelLoaded += Reset;
        _baseScale = canvas.scaleFactor;
        GameUIManager.instance.GameSceneChanged += OnSceneChanged;

    }

    private void OnSceneChanged(ScreenStates state)
    {
        if (state == ScreenStates.Game)
        {
            canvas.scaleFactor = _baseScale * 2f;
            ResetZoom();
        }
    }

    public void ResetZoom()
    {
        // Zooming stays disabled until the 0.6 s tween back to the base scale completes.
        _canZoom = false;
        LeanTween.cancel(canvas.gameObject);
        LeanTween.value(canvas.gameObject, canvas.scaleFactor, _baseScale, 0.6f).setEaseInOutQuad().setOnUpdate(val =>
        {
             if(canvas == null)
                return;
             canvas.scaleFactor = val ;
        }).setOnComplete(()=> _canZoom = true);
    }

    private void OnDestroy()
    {
        if (TileManager.instance != null)
            TileManager.instance.LevelLoaded -= Reset;

        if(GameUIManager.instance != null)
            GameUIManager.instance.GameSceneChanged -= OnSceneChanged;
    }

    public void Reset()
    {
        canvas.scaleFactor = _baseScale;
        _canZoom = true;
        IsPinching = false;
    }
    void Update()
    {
        if (!_canZoom)
            return;
        
        if (Input.touchCount == 2)
        {
            IsPinching = true;
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            Vector2 touch0PrevPos = touch0.position - touch0.deltaPosition;
            Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;

            float prevMagnitude = (touch0PrevPos - touch1PrevPos).magnitude;
            float currentMagnitude = (touch0.position - touch1.position).magnitude;

            // Positive when the fingers close in. Example: fingers spread 20 px in a frame with
            // zoomSpeed 0.21, so scaleFactor grows by 20 × 0.21 × 0.1 = 0.42.
            float difference = prevMagnitude - currentMagnitude;

            // Adjust the scale factor based on the zoom speed
            canvas.scaleFactor -= difference * zoomSpeed * 0.1f ;
            
            // Clamp the scale between min and max values
            canvas.scaleFactor = Mathf.Clamp(canvas.scaleFactor, 0.5f, 2f);

            // Pan the camera while zooming
            Vector2 averageDeltaPosition = (touch1.deltaPosition + touch0.deltaPosition) * 0.5f;
            // Panner's _canPan flag does not gate this call, though its distance clamp still
            // applies.
            _panner.Pan(averageDeltaPosition);
        }
        else if (IsPinching && Input.touchCount == 0)
        {
            IsPinching = false;
        }
    }
}
