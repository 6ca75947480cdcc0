// Stand-in for UnityEngine.Animator: animation events the host registers are sent after their delay (own code).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly List<(float At, Animator Animator, string Method)> _due = new List<(float, Animator, string)>();
        internal readonly Dictionary<string, List<(float Delay, string Method)>> Events = new Dictionary<string, List<(float, string)>>();

        /// <summary>
        /// Only queues the events registered under this name; Unity's trigger instead sets a
        /// controller parameter that drives transitions.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (Events.TryGetValue(name, out var events))
            {
                _due.AddRange(events.Select(e => (Time.time + e.Delay, this, e.Method)));
            }
        }

        internal static void Tick()
        {
            foreach (var due in _due.Where(d => d.At <= Time.time).ToList())
            {
                _due.Remove(due);
                if (Alive(due.Animator) && due.Animator.isActiveAndEnabled)
                {
                    foreach (var mb in due.Animator.gameObject.GetComponents<MonoBehaviour>())
                    {
                        Engine.Send(mb, due.Method);
                    }
                }
            }
        }
    }
}
