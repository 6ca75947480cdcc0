// Stand-in for the Unity player loop: lifecycle messages, serialized-reference filling, cloning, destroying and coroutines (own code).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public static readonly SceneData DontDestroy = new SceneData(-1, "DontDestroyOnLoad");
        public static readonly SceneData Assets = new SceneData(-1, "Assets");
        public static readonly List<SceneData> Scenes = new List<SceneData>();
        public static SceneData Active;
        public static SceneData Building;
        public readonly int BuildIndex;
        public readonly string Name;
        public readonly List<GameObject> Roots = new List<GameObject>();

        public SceneData(int buildIndex, string name)
        {
            BuildIndex = buildIndex;
            Name = name;
        }

        public static SceneData Current
        {
            get
            {
                if (Building != null)
                {
                    return Building;
                }
                if (Active == null)
                {
                    Active = new SceneData(-1, "Untitled");
                    Scenes.Add(Active);
                }
                return Active;
            }
        }

        public static List<GameObject> LoadedRoots
        {
            get { return Scenes.Append(DontDestroy).SelectMany(s => s.Roots).ToList(); }
        }
    }

    internal sealed class MainThreadContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public int ThreadId;

        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Enqueue((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == ThreadId)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public void Pump()
        {
            for (int n = _queue.Count; n > 0 && _queue.TryDequeue(out var item); n--)
            {
                try
                {
                    item.Item1(item.Item2);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal static class Engine
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
        private static readonly List<(Component, Type[])> _pendingFill = new List<(Component, Type[])>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<(float, Object)> _delayedDestroys = new List<(float, Object)>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Type> _fillChain = new List<Type>();
        private static readonly Type[] Art = { typeof(Sprite), typeof(Texture), typeof(Material), typeof(AudioClip) };
        private const float FixedStep = 0.02f;
        private static float _fixedTime;
        public static readonly MainThreadContext Context = new MainThreadContext();

        #region Lifecycle

        public static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in req.Types.Where(t => t != null && go.GetComponent(t) == null))
                {
                    AddComponent(go, t);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            if (SceneData.Building != null)
            {
                _pendingFill.Add((c, _fillChain.ToArray()));
            }
            else
            {
                Fill(c, go);
            }
            if (c is MonoBehaviour mb)
            {
                Register(mb);
                Sync(mb);
            }
            return c;
        }

        private static void Register(MonoBehaviour mb)
        {
            var attr = mb.GetType().GetCustomAttribute<DefaultExecutionOrder>(true);
            mb._order = attr?.order ?? 0;
            int i = _behaviours.FindLastIndex(b => b._order <= mb._order) + 1;
            _behaviours.Insert(i, mb);
        }

        public static void FillPending()
        {
            while (_pendingFill.Count > 0)
            {
                var (c, chain) = _pendingFill[0];
                _pendingFill.RemoveAt(0);
                _fillChain.AddRange(chain);
                Fill(c, c.gameObject);
                _fillChain.Clear();
            }
        }

        public static void AwakePending()
        {
            var pending = _pendingAwake.OrderBy(b => b._order).ToList();
            _pendingAwake.Clear();
            foreach (var mb in pending)
            {
                Sync(mb);
            }
        }

        public static void Sync(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb._destroyed)
            {
                return;
            }
            if (mb.transform.root.gameObject._scene == SceneData.Assets)
            {
                return;
            }
            bool active = mb._gameObject.activeInHierarchy;
            if (active && !mb._awoken)
            {
                if (SceneData.Building != null)
                {
                    if (!_pendingAwake.Contains(mb))
                    {
                        _pendingAwake.Add(mb);
                    }
                    return;
                }
                mb._awoken = true;
                Send(mb, "Awake");
                if (mb._destroyed)
                {
                    return;
                }
            }
            bool enable = mb._awoken && mb.enabled && mb._gameObject.activeInHierarchy;
            if (enable != mb._onEnabled)
            {
                mb._onEnabled = enable;
                Send(mb, enable ? "OnEnable" : "OnDisable");
            }
            if (!mb._gameObject.activeInHierarchy)
            {
                StopCoroutines(mb);
            }
        }

        public static void SyncTree(GameObject go)
        {
            foreach (var g in Tree(go, true).ToList())
            {
                foreach (var c in g._components.ToList())
                {
                    Sync(c);
                }
            }
        }

        public static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (go._destroyed || (!includeInactive && !go._active))
            {
                yield break;
            }
            yield return go;
            foreach (var child in go.transform._children.ToList())
            {
                foreach (var g in Tree(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        public static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                _messages[key] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        public static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Live().Where(b => b._awoken && b.isActiveAndEnabled))
            {
                Send(mb, message, args);
            }
        }

        public static void Frame()
        {
            Time.Advance();
            Context.Pump();
            var live = Live();
            foreach (var mb in live)
            {
                if (!mb._started && mb._awoken && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    if (Send(mb, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            _fixedTime += Time.deltaTime;
            // At most ten FixedUpdate passes run per frame, and any leftover time keeps piling up
            // in _fixedTime. Unity instead limits catch-up by Time.maximumDeltaTime and reads the
            // step from Time.fixedDeltaTime, while this stub fixes the step at 0.02 seconds.
            for (int steps = 0; _fixedTime >= FixedStep && steps < 10; steps++)
            {
                _fixedTime -= FixedStep;
                Run(live, "FixedUpdate");
            }
            // Update is the last behaviour message sent each frame. Unlike Unity, no LateUpdate
            // pass follows it, and coroutines and Animator.Tick run after Update.
            Run(live, "Update");
            Context.Pump();
            StepCoroutines();
            Animator.Tick();
            SceneManagement.SceneManager.ProcessPending();
            foreach (var d in _delayedDestroys.Where(d => d.Item1 <= Time.time).ToList())
            {
                _delayedDestroys.Remove(d);
                _destroyQueue.Add(d.Item2);
            }
            while (_destroyQueue.Count > 0)
            {
                var obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            _behaviours.RemoveAll(b => b._destroyed);
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return _behaviours.ToList().Where(b => !b._destroyed);
        }

        private static void Run(IEnumerable<MonoBehaviour> live, string message)
        {
            foreach (var mb in live)
            {
                if (mb._started && mb.isActiveAndEnabled)
                {
                    Send(mb, message);
                }
            }
        }

        #endregion

        #region Destroy

        public static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (t > 0f)
            {
                _delayedDestroys.Add((Time.time + t, obj));
            }
            else if (!_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        public static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                var t = go.transform;
                if (t._parent != null)
                {
                    t._parent._children.Remove(t);
                }
                else
                {
                    go._scene.Roots.Remove(go);
                }
                Teardown(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                TeardownComponent(c);
                c._gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Teardown(GameObject go)
        {
            foreach (var c in go._components.ToList())
            {
                TeardownComponent(c);
            }
            go._destroyed = true;
            foreach (var child in go.transform._children.ToList())
            {
                Teardown(child.gameObject);
            }
        }

        private static void TeardownComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Send(mb, "OnDisable");
                }
                StopCoroutines(mb);
                if (mb._awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            c._destroyed = true;
        }

        #endregion

        #region Serialized fields

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
                && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static bool IsArt(Type t)
        {
            return Art.Any(a => a.IsAssignableFrom(t));
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// Unity leaves an unassigned object-reference field null after loading. This stub fills
        /// every still-null serialized field instead. A GameObject field gets a new child object. A
        /// component field gets the only loaded component of exactly that type when there is
        /// exactly one, or otherwise a new component on a new child. ScriptableObject and art
        /// fields are loaded or given placeholders through Resources. _fillChain stops a type from
        /// being created inside its own fill.
        /// </summary>
        public static void Fill(object target, GameObject owner)
        {
            _fillChain.Add(target.GetType());
            try
            {
                FillFields(target, owner);
            }
            finally
            {
                _fillChain.RemoveAt(_fillChain.Count - 1);
            }
        }

        private static void FillFields(object target, GameObject owner)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(target) != null
                    || f.GetCustomAttributes().Any(a => a is HideInInspector || a.GetType().Name.StartsWith("Inject")))
                {
                    continue;
                }
                var ft = f.FieldType;
                object value = null;
                if (ft == typeof(string))
                {
                    value = "";
                }
                else if (ft.IsArray)
                {
                    value = Array.CreateInstance(ft.GetElementType(), 0);
                }
                else if (IsList(ft))
                {
                    value = Activator.CreateInstance(ft);
                }
                else if (ft.IsAbstract || ft.IsInterface)
                {
                    continue;
                }
                else if (ft == typeof(GameObject) && owner != null)
                {
                    value = Child(owner, f);
                }
                else if (typeof(Component).IsAssignableFrom(ft) && owner != null)
                {
                    value = (IsPrefab(f) ? null : Existing(ft, target)) ?? (_fillChain.Contains(ft) ? null : AddComponent(Child(owner, f), ft));
                }
                else if (_fillChain.Contains(ft))
                {
                    continue;
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(ft))
                {
                    value = Resources.LoadScriptable(ft, ft.Name, true);
                }
                else if (IsArt(ft))
                {
                    value = Resources.Placeholder(ft, f.Name);
                }
                else if (IsSerializableClass(ft))
                {
                    value = Activator.CreateInstance(ft, true);
                    Fill(value, owner);
                }
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static Component Existing(Type type, object target)
        {
            if (type.Assembly == typeof(Object).Assembly)
            {
                return null;
            }
            var found = SceneData.LoadedRoots.SelectMany(r => Tree(r, true)).Where(g => !g._filled).Select(g => g.GetComponent(type))
                .Where(c => c != null && c.GetType() == type && !ReferenceEquals(c, target)).Take(2).ToList();
            return found.Count == 1 ? found[0] : null;
        }

        private static bool IsPrefab(FieldInfo field)
        {
            return field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static GameObject Child(GameObject owner, FieldInfo field)
        {
            var name = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
            var go = new GameObject(name) { _filled = true };
            // A field whose name contains "prefab" gets a new object parked in the Assets scene,
            // where Sync never sends it messages. Unity would leave such a field null until a
            // prefab is assigned.
            if (IsPrefab(field))
            {
                go.MoveToScene(SceneData.Assets);
            }
            else
            {
                go.transform.SetParent(owner.transform, false);
            }
            return go;
        }

        public static Object Instantiate(Object original, Transform parent, (Vector3, Quaternion)? at)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Only GameObjects and components can be cloned here, since any other Object fails
            // this cast. Unity also clones other assets, such as ScriptableObjects and materials.
            var source = original is Component oc ? oc.gameObject : (GameObject)original;
            var root = CloneTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            if (at != null)
            {
                root.transform.position = at.Value.Item1;
                root.transform.rotation = at.Value.Item2;
            }
            foreach (var mb in map.Values.OfType<MonoBehaviour>())
            {
                Register(mb);
            }
            SyncTree(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { _active = source._active, _filled = source._filled };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source._components.Skip(1).Where(c => !c._destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform._children)
            {
                var clone = CloneTree(child.gameObject, map);
                clone._scene.Roots.Remove(clone);
                clone.transform._parent = go.transform;
                go.transform._children.Add(clone.transform);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                if (TryCopy(f.GetValue(source), f.FieldType, map, out var value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum || type == typeof(decimal))
            {
                return true;
            }
            if (value is Object)
            {
                if (map.TryGetValue(value, out var mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            if (type.IsValueType)
            {
                return true;
            }
            if (value is UnityEngine.Events.UnityEventBase)
            {
                // A UnityEvent field comes out in the clone as a new, empty instance. Unity
                // instead copies the event's persistent listeners to the clone.
                copy = Activator.CreateInstance(value.GetType(), true);
                return true;
            }
            if (value is Array array)
            {
                var element = type.GetElementType();
                var result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    TryCopy(array.GetValue(i), element, map, out var item);
                    result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (IsList(type))
            {
                var element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in (IList)value)
                {
                    TryCopy(v, element, map, out var item);
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            if (IsSerializableClass(value.GetType()))
            {
                copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        #endregion

        #region Coroutines

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        public static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.Where(c => ReferenceEquals(c.Owner, owner)))
            {
                co.Done = true;
            }
        }

        private static void StepCoroutines()
        {
            foreach (var co in _coroutines.ToList())
            {
                if (!co.Done && (!Object.Alive(co.Owner) || !co.Owner._gameObject.activeInHierarchy))
                {
                    co.Done = true;
                }
                if (!co.Done && co.LastFrame < Time.frameCount && Ready(co))
                {
                    Step(co);
                }
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= co.ResumeAt;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation op:
                    return op.isDone;
                // Any other yielded value, null included, resumes at the next frame's coroutine
                // pass. Unity also has separate timing points for fixed updates and the end of the
                // frame.
                default:
                    return true;
            }
        }

        private static void Step(Coroutine co)
        {
            co.LastFrame = Time.frameCount;
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Done = true;
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    co.Done = co.Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Wait = top.Current;
                if (co.Wait is WaitForSeconds seconds)
                {
                    co.ResumeAt = Time.time + seconds.Seconds;
                }
                return;
            }
        }

        #endregion
    }
}
