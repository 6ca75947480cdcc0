/*
 * Slides a UI element between an off-screen and an on-screen spot, either by changing its pivot or
 * its anchored position, with an optional alpha fade. Awake records the starting state and puts
 * the element off-screen. Show then tweens it toward the chosen spot, and FadeToDestination fades
 * the text, image and canvas group found on the same object. IsShown is set when the move starts,
 * not when it ends.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIAppearance : MonoBehaviour
{
    [SerializeField] private Vector2 _pivotOffScreen;
    [SerializeField] private Vector2 _pivotOnScreen = new (0.5f, 0.5f);
    [SerializeField] private float _duration = 0.3f;
    [SerializeField] private bool _useFade;
    [SerializeField] private bool _showOnStart;
    [SerializeField] private bool _moveOnRect;
    private Image _image;
    private RectTransform _rect;
    private TextAdapter _textAdapter;
    private CanvasGroup _canvasGroup;

    [HideInInspector] public bool IsShown;

    protected virtual void Awake()
    {
        _rect = GetComponent<RectTransform>();
        // In rect mode the anchored position placed in the scene becomes the on-screen spot, so
        // the serialized _pivotOnScreen is not used.
        if (_moveOnRect)
        {
            _pivotOnScreen = _rect.anchoredPosition;
            _rect.anchoredPosition = _pivotOffScreen;
        }
        else
            _rect.pivot = _pivotOffScreen;

        // Fade targets are looked up only when fading is on.
        if (!_useFade) return;
        
        _textAdapter = GetComponent<TextAdapter>();
        _image = GetComponent<Image>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Sets both spots to the current anchored position, so show and hide land in the same place
    /// until one is edited.
    /// </summary>
    [ContextMenu("Apply Current To Pivots")]
    public void ApplyCurrentToPivots() => _pivotOnScreen = _pivotOffScreen = (transform as RectTransform).anchoredPosition;

    protected virtual void Start()
    {
        if(_showOnStart)
            Show(true ,true);
    }
    
    public virtual void Show(bool visibility, bool useTransition = true)
    {
        if (_moveOnRect)
            MoveToDesitnationRect(visibility, useTransition);
        else
            MoveToDestinationPivot(visibility, useTransition);
        if (_useFade)
            FadeToDestination(visibility);
    }

    private void MoveToDestinationPivot(bool visibility, bool useTransition = true)
    {
        IsShown = visibility;
        Vector2 destination = visibility ? _pivotOnScreen : _pivotOffScreen;
        // Covers calls made while _rect is still unset.
        if (_rect == null)
            _rect = GetComponent<RectTransform>();
        
        if (!useTransition)
        {
            _rect.pivot = destination;
            return;
        }
        
        LeanTween.value(gameObject, _rect.pivot, destination, _duration)
            .setOnUpdate((Vector2 val) => { _rect.pivot = val; })
            .setEaseInOutCubic();
    }
    
    private void MoveToDesitnationRect(bool visibility, bool useTransition = true)
    {
        IsShown = visibility;
        Vector2 destination = visibility ? _pivotOnScreen : _pivotOffScreen;
        
        if (_rect == null)
            _rect = GetComponent<RectTransform>();
        
        if (!useTransition)
        {
            _rect.anchoredPosition = destination;
            return;
        }
        
        LeanTween.value(gameObject, _rect.anchoredPosition, destination, _duration)
            .setOnUpdate((Vector2 val) => { _rect.anchoredPosition = val;})
            .setEaseInOutCubic();
    }

    private void FadeToDestination(bool visibility)
    {
        float targetAlpha = visibility ? 1f : 0f;

        // Tweens a 0–1 blend factor rather than the alpha itself; SetFadeMoment applies it.
        LeanTween.value(gameObject, 0f, 1f, _duration)
            .setOnUpdate((float val) => SetFadeMoment(targetAlpha, val))
            .setEaseInOutCubic();
    }

    /// <summary>
    /// Each update blends the current color toward the target alpha, not the starting color. The
    /// fade therefore runs ahead of the eased factor and lands exactly on target when the factor
    /// reaches 1.
    /// </summary>
    private void SetFadeMoment(float targetAlpha, float lerpVal)
    {
        if (_textAdapter != null)
        {
            Color currentColor = _textAdapter.color;
            currentColor.a = targetAlpha;
            _textAdapter.color = Color.Lerp(_textAdapter.color, currentColor, lerpVal);
        }

        if (_image != null)
        {
            Color currentColor = _image.color;
            currentColor.a = targetAlpha;
            _image.color = Color.Lerp(_image.color, currentColor, lerpVal);
        }

        if (_canvasGroup != null)
            _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, targetAlpha, lerpVal);
    }
}
