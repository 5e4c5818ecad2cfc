// Stand-in for the Unity 4 engine: coroutines and the yield instructions they wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// Progress is only ever 0 or 1 here, depending on isDone; Unity's AsyncOperation reports
        /// fractional progress while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private float _resumeAt;
        private object _waitingOn;
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            root = routine;
            _stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (finished)
                    return false;
                if (_waitingOn is WWW)
                    return ((WWW)_waitingOn).isDone;
                if (_waitingOn is Coroutine)
                    return ((Coroutine)_waitingOn).finished;
                if (_waitingOn is AsyncOperation)
                    return ((AsyncOperation)_waitingOn).isDone;
                return Time.time >= _resumeAt;
            }
        }

        internal void Stop()
        {
            finished = true;
            _owner.coroutines.Remove(this);
        }

        /// <summary>Runs the routine to its next yield, stepping into nested routines at once.</summary>
        internal void MoveNext()
        {
            _waitingOn = null;
            _resumeAt = 0f;
            while (!finished)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (finished)
                    return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is WaitForSeconds)
                    _resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                else
                    _waitingOn = current;
                return;
            }
        }
    }
}
