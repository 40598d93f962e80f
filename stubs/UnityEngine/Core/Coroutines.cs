// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame).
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Unity's WaitForSecondsRealtime is a CustomYieldInstruction, an IEnumerator that is polled
    /// through keepWaiting. This stub derives it from YieldInstruction instead, and Tick resumes it
    /// by comparing its stored end time with unscaled time.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner)
        {
            m_Owner = owner;
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner);
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done)
                return;
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Owner.m_Coroutines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in owner.m_Coroutines.ToArray())
                Stop(c);
        }

        /// <summary>Runs the coroutine to its next yield; nested IEnumerators run as sub-coroutines.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    Stop(c);
                    ResumeWaitersOf(c);
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    ResumeWaitersOf(c);
                    return;
                }
                if (c.m_Done)
                    return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = current;
                c.m_YieldFrame = Time.frameCount;
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                    c.m_ResumeAt = Time.s_Time + seconds.m_Seconds;
                var realtime = current as WaitForSecondsRealtime;
                if (realtime != null)
                    c.m_ResumeAt = Time.s_UnscaledTime + realtime.m_Seconds;
                return;
            }
        }

        static void ResumeWaitersOf(Coroutine finished)
        {
            foreach (Coroutine waiter in s_Running.ToArray())
                if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, finished))
                {
                    waiter.m_Wait = null;
                    Advance(waiter);
                }
        }

        /// <summary>Resumes the coroutines whose wait is over: the normal pass after Update, or the end-of-frame pass.</summary>
        internal static void Tick(bool endOfFrame)
        {
            const double epsilon = 1e-6;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || (c.m_Wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (!endOfFrame)
                {
                    if (c.m_YieldFrame >= Time.frameCount)
                        continue;
                    if (c.m_Wait is WaitForSeconds && Time.s_Time + epsilon < c.m_ResumeAt)
                        continue;
                    if (c.m_Wait is WaitForSecondsRealtime && Time.s_UnscaledTime + epsilon < c.m_ResumeAt)
                        continue;
                    var other = c.m_Wait as Coroutine;
                    if (other != null && !other.m_Done)
                        continue;
                }
                Advance(c);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }
    }
}
