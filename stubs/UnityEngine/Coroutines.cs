// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Waits the given game time (scaled by Time.timeScale).</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        /// <summary>Waits this many seconds of game time.</summary>
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: returned by StartCoroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private readonly List<Coroutine> _waiters = new List<Coroutine>();
        private Coroutine _waitingFor;
        private Coroutine _nested;
        private double _resumeAt;
        private int _yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine to its next yield and records what it waits on.</summary>
        internal void Resume()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Report(e);
                    more = false;
                }
                if (done) return;
                if (!more)
                {
                    Finish();
                    return;
                }

                object yielded = routine.Current;
                _yieldFrame = Time.frameCount;
                _resumeAt = 0;
                _waitingFor = null;
                _nested = null;
                if (yielded is IEnumerator inner)
                {
                    _nested = owner.StartCoroutine(inner);
                    yielded = _nested;
                }
                if (yielded is Coroutine other)
                {
                    if (other.done) continue;
                    _waitingFor = other;
                    other._waiters.Add(this);
                }
                else if (yielded is WaitForSeconds wait)
                {
                    _resumeAt = Time.timeAsDouble + wait.seconds;
                }
                return;
            }
        }

        /// <summary>The frame's pass: resumes the routine when what it waits on is over.</summary>
        internal void Tick()
        {
            if (done || Time.frameCount <= _yieldFrame) return;
            if (_waitingFor != null ? !_waitingFor.done : Time.timeAsDouble + 1e-6 < _resumeAt) return;
            Resume();
        }

        /// <summary>Stops the coroutine and the routine it started by yielding an enumerator.</summary>
        internal void Stop()
        {
            if (done) return;
            done = true;
            Host.Coroutines.Remove(this);
            _nested?.Stop();
        }

        private void Finish()
        {
            done = true;
            Host.Coroutines.Remove(this);
            foreach (Coroutine waiter in _waiters.ToArray())
                if (waiter._waitingFor == this && !waiter.done) waiter.Resume();
        }
    }
}
