// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForFixedUpdate, CustomYieldInstruction) and their scheduling.
using System;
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Waits while keepWaiting is true (it runs as a nested enumerator).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        internal double resumeAt;
        internal bool waitFixed;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.m_Coroutines.Remove(this);
        }
    }

    public static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the coroutine up to its next yield and records what it waits for.
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex, co.owner);
                    co.Stop();
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.Stop();
                    foreach (var w in coroutines.ToArray())
                        if (!w.done && w.waitFor == co) Advance(w);
                    return;
                }
                object y = e.Current;
                co.frame = Time.frameCount;
                co.resumeAt = 0;
                co.waitFixed = false;
                co.waitFor = null;
                var inner = y as IEnumerator;
                if (inner != null)
                {
                    co.stack.Push(inner);
                    continue;
                }
                var wait = y as WaitForSeconds;
                if (wait != null) co.resumeAt = Time.now + wait.seconds;
                else if (y is WaitForFixedUpdate) co.waitFixed = true;
                else co.waitFor = y as Coroutine;
                return;
            }
        }

        static void RunCoroutines(bool fixedStep)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = coroutines[i];
                if (co.done || co.waitFixed != fixedStep || co.frame >= Time.frameCount) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.resumeAt > 0 && Time.now < co.resumeAt - 1e-6) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            if (mb.m_Coroutines.Count > 0) mb.StopAllCoroutines();
        }
    }
}
