// Stand-in for Unity's scene components (Camera, Canvas, CanvasGroup, AudioSource, SpriteRenderer), AnimationCurve, GL/Graphics and the UnityEngine.Rendering namespace (own code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // This returns whatever camera the object search finds first, unlike Unity, which
            // returns the first enabled camera tagged MainCamera.
            get { return (Camera)Object.FindObjectOfType(typeof(Camera)); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Both conversions return the position unchanged, unlike Unity, which projects it
            // through the camera's view and projection.
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField]
        private float _scaleFactor = 1f;

        public float scaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value; }
        }

        [field: SerializeField]
        public Camera worldCamera { get; set; }

        [field: SerializeField]
        public RenderMode renderMode { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        [field: SerializeField]
        public float alpha { get; set; } = 1f;
        [field: SerializeField]
        public bool interactable { get; set; } = true;
        [field: SerializeField]
        public bool blocksRaycasts { get; set; } = true;
    }

    public class SpriteRenderer : Behaviour
    {
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    public class AudioSource : Behaviour
    {
        private int _playFrame = -1;

        [field: SerializeField]
        public AudioClip clip { get; set; }
        [field: SerializeField]
        public float volume { get; set; } = 1f;
        [field: SerializeField]
        public float pitch { get; set; } = 1f;

        /// <summary>
        /// isPlaying is true only during the frame in which Play was called, unlike Unity, where it
        /// stays true while the clip is still sounding.
        /// </summary>
        public bool isPlaying => _playFrame == Time.frameCount;

        public void Play()
        {
            _playFrame = Time.frameCount;
            Console.WriteLine("[audio] " + (clip ? clip.name : "(no clip)"));
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Vector2[] _keys = new Vector2[0];

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { _keys = new[] { new Vector2(timeStart, valueStart), new Vector2(timeEnd, valueEnd) } };
        }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].x)
            {
                return _keys[0].y;
            }
            for (int i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].x)
                {
                    var a = _keys[i - 1];
                    var b = _keys[i];
                    return b.x == a.x ? b.y : a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
                }
            }
            return _keys[_keys.Length - 1].y;
        }
    }

    public static class GL
    {
        private static readonly Stack<Matrix4x4> _stack = new Stack<Matrix4x4>();

        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void PushMatrix()
        {
            _stack.Push(modelview);
        }

        public static void PopMatrix()
        {
            modelview = _stack.Count > 0 ? _stack.Pop() : Matrix4x4.identity;
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
            modelview = Matrix4x4.identity;
        }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
    }
}
