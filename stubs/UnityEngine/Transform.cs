// Stand-in for UnityEngine.Transform, RectTransform and RectTransformUtility: the hierarchy and local/world placement (own code written from the game's calls).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Transform stores local position, rotation and scale and composes world values through
    /// its parent chain; SetParent moves the object between its scene's Roots and a parent's
    /// children and, by default, recomputes local values so the world placement stays put.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        [SerializeField]
        private Vector3 _localPosition;
        [SerializeField]
        private Quaternion _localRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == _parent)
            {
                return;
            }
            for (var t = newParent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    throw new InvalidOperationException("A transform cannot be parented to itself or its children.");
                }
            }
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            var scene = root.gameObject._scene;
            if (_parent == null)
            {
                scene.Roots.Remove(go);
            }
            else
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent == null)
            {
                go._scene = scene;
                scene.Roots.Add(go);
            }
            else
            {
                newParent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (was != go.activeInHierarchy)
            {
                Engine.SyncTree(go);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField]
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Anchors are not modelled: anchoredPosition is localPosition's x and y and sizeDelta is
        /// the whole rect size, which in Unity holds only when both anchors sit at the parent's
        /// pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Rect rect
        {
            get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            _sizeDelta = axis == Axis.Horizontal ? new Vector2(size, _sizeDelta.y) : new Vector2(_sizeDelta.x, size);
        }
    }

    public static class RectTransformUtility
    {
    }
}
