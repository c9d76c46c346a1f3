// Headless stand-in for the Unity engine (4.6 API shape): yield instructions, the coroutine scheduler and Invoke timers.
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
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;

        public bool isDone { get { return done; } }
        public float progress { get { return prog; } }
    }

    internal enum Wait
    {
        Frame,
        Seconds,
        Fixed,
        EndOfFrame,
        Child,
        Poll
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal Wait wait;
        internal float until;
        internal int frame;
        internal long tick;
        internal object on;
        internal List<Coroutine> waiters;

        internal Coroutine() { }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string method;
        internal float at;
        internal int frame;
    }

    internal static class Coroutines
    {
        internal static List<Coroutine> running = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static long tick;

        // Unity runs a coroutine's first step inside StartCoroutine; an inactive owner starts nothing.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                return null;
            }
            if (Object.IsNull(owner) || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                // An exception ends the coroutine, as it does in Unity, but it goes to
                // Engine.Errors and standard error rather than to the Unity console.
                Engine.Error(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object y = co.routine.Current;
            co.frame = Time.frames;
            co.tick = tick;
            co.wait = Wait.Frame;
            if (y is WaitForSeconds)
            {
                co.wait = Wait.Seconds;
                co.until = Time.time + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForFixedUpdate)
            {
                co.wait = Wait.Fixed;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.wait = Wait.EndOfFrame;
            }
            else if (y is IEnumerator || y is Coroutine)
            {
                Coroutine child = y as Coroutine ?? Start(co.owner, (IEnumerator)y, null);
                if (child != null && !child.done)
                {
                    co.wait = Wait.Child;
                    (child.waiters = child.waiters ?? new List<Coroutine>()).Add(co);
                }
            }
            else if (y is WWW || y is AsyncOperation)
            {
                co.wait = Wait.Poll;
                co.on = y;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            if (co.waiters != null)
            {
                foreach (Coroutine w in co.waiters)
                {
                    if (!w.done && w.wait == Wait.Child)
                    {
                        Step(w);
                    }
                }
            }
        }

        static bool IsDone(object o)
        {
            WWW w = o as WWW;
            return w != null ? w.isDone : ((AsyncOperation)o).isDone;
        }

        // Resumes the coroutines whose wait ends in this phase: Fixed, EndOfFrame, or Frame (after Update).
        internal static void RunPhase(Wait phase)
        {
            long now = ++tick;
            int frame = Time.frames;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                bool due = false;
                switch (co.wait)
                {
                    case Wait.Fixed:
                    case Wait.EndOfFrame:
                        due = phase == co.wait && co.tick < now;
                        break;
                    case Wait.Frame:
                        due = phase == Wait.Frame && co.frame < frame;
                        break;
                    case Wait.Seconds:
                        due = phase == Wait.Frame && co.frame < frame && Time.time >= co.until;
                        break;
                    case Wait.Poll:
                        due = phase == Wait.Frame && co.frame < frame && IsDone(co.on);
                        break;
                }
                if (due)
                {
                    Step(co);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine, string method)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && ((routine != null && co.routine == routine) || (method != null && co.method == method)))
                {
                    co.done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, frame = Time.frames });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        // Invokes fire on scaled time, not before the frame after they were set, also when the owner is inactive.
        internal static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.frame >= Time.frames || Time.time < inv.at)
                {
                    continue;
                }
                invokes.Remove(inv);
                if (!Object.IsNull(inv.owner))
                {
                    Messages.CallByName(inv.owner, inv.method);
                }
            }
        }
    }
}
