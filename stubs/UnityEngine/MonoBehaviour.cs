// Stand-in for UnityEngine.MonoBehaviour with coroutines (Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation) and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        internal System.Reflection.MethodInfo[] frameMethods;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Find(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { Stop(c => true); }

        void Stop(System.Predicate<Coroutine> match)
        {
            foreach (var c in Engine.coroutines) if (c.owner == this && match(c)) c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.time + time });
        }
    }

    public class YieldInstruction { }

    /// <summary>
    /// There are no members, and Resume treats a yielded AsyncOperation like any other value, going
    /// on next frame, where Unity waits until the operation finishes.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }



    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        int resumeFrame;
        double resumeTime;
        Coroutine waitFor;
        List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get { return Engine.frame >= resumeFrame && Engine.time + 1e-6 >= resumeTime && (waitFor == null || waitFor.done); }
        }

        // Runs the body up to its next yield (nested IEnumerators run as part of it).
        internal void Resume()
        {
            waitFor = null;
            resumeTime = 0;
            resumeFrame = Engine.frame + 1;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Engine.LogException(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    done = true;
                    if (waiters != null)   // those waiting for this one go on at once
                        foreach (var c in waiters) if (!c.done && !c.owner.destroyed && c.owner.go.activeInHierarchy) c.Resume();
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) resumeTime = Engine.time + w.seconds;
                else if (y is Coroutine co && !co.done)
                {
                    waitFor = co;
                    (co.waiters ??= new List<Coroutine>()).Add(this);
                }
                return;
            }
        }
    }
}
