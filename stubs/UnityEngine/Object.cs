// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject (own code written from the game's calls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal string _name;
        internal bool _destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject._name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o._destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            return $"{_name ?? (this is Component c && Alive(c.gameObject) ? c.gameObject.name : "")} ({GetType().FullName})";
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.MoveToScene(SceneData.DontDestroy);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            return (T)Engine.Instantiate(original, parent, (position, rotation));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return SceneData.LoadedRoots.SelectMany(r => Engine.Tree(r, false)).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _filled;
        internal SceneData _scene;

        public GameObject(string name)
        {
            _name = name;
            _scene = SceneData.Current;
            _scene.Roots.Add(this);
            // Every new GameObject gets a RectTransform as its first component, where Unity gives
            // a plain Transform, so a cast to RectTransform succeeds here for objects that are not
            // UI objects in Unity.
            _components.Add(new RectTransform { _gameObject = this });
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); }
        }

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject._scene); }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy)
            {
                Engine.SyncTree(this);
            }
        }

        internal void MoveToScene(SceneData target)
        {
            _scene.Roots.Remove(this);
            _scene = target;
            target.Roots.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Engine.AddComponent(this, type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => !c._destroyed).OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Tree(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.Sync(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && _gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnabled;
        internal int _order;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Fill(so, null);
            return so;
        }
    }
}
