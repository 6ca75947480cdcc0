// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and TMPro: graphics and texts that keep their state, a Button that invokes onClick when clicked while interactable (own code).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Graphics and texts just keep what they are given; a Button invokes onClick when clicked
    /// while active, enabled and IsInteractable.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color _color = Color.white;
        [SerializeField]
        private Material _material;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material
        {
            get { return _material ? _material : (_material = new Material()); }
        }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField]
        private Sprite _sprite;
        [SerializeField]
        private Type _type;
        [SerializeField]
        private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Type type
        {
            get { return _type; }
            set { _type = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        [field: SerializeField]
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class RawImage : Graphic
    {
        [SerializeField]
        private Texture _texture;

        public Texture texture
        {
            get { return _texture; }
            set { _texture = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            // Null is kept as null, while Unity's Text turns it into an empty string.
            set { _text = value; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public bool IsInteractable()
        {
            // Every CanvasGroup up to the root is checked, while Unity stops climbing at a group
            // with ignoreParentGroups set.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return _interactable;
        }
    }

    [RequireComponent(typeof(Image))]
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any click counts, while Unity's Button answers only
            // the left button.
            if (isActiveAndEnabled && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace TMPro
{
    using System;
    using UnityEngine;

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        [SerializeField]
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string>
        {
        }

        [SerializeField]
        private string _text = "";
        [SerializeField]
        private SubmitEvent _onEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
        }

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }
}
