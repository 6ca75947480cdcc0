// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents with runtime listeners (own code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void Add(Delegate call)
        {
            _listeners.Add(call);
        }

        protected void Remove(Delegate call)
        {
            _listeners.Remove(call);
        }

        protected IEnumerable<T> Listeners<T>()
        {
            return _listeners.ToArray().Cast<T>();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (var listener in Listeners<UnityAction>())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in Listeners<UnityAction<T0>>())
            {
                listener(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var listener in Listeners<UnityAction<T0, T1>>())
            {
                listener(arg0, arg1);
            }
        }
    }
}
