// Stand-in for Unity's coroutine handles and yield instructions (own code written from the game's calls).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal float ResumeAt;
        internal int LastFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator, with MoveNext returning keepWaiting;
    /// this stub implements no interface, so the coroutine stepper polls keepWaiting directly.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _waitTime;
        private float _until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            _waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                {
                    _until = Time.realtimeSinceStartup + _waitTime;
                }
                if (Time.realtimeSinceStartup < _until)
                {
                    return true;
                }
                _until = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _allowSceneActivation = true;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return _allowSceneActivation; }
            set { _allowSceneActivation = value; }
        }

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
