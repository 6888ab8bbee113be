// Stand-in for Unity's coroutines and yield instructions: run on the frame loop (null, WaitForSeconds, WaitUntil, nested IEnumerator, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;           // what the coroutine waits on
        internal float resumeAt;        // WaitForSeconds: scaled / realtime: unscaled
        internal bool realtime, endOfFrame, done;
        internal int lastFrame;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Step gives this no special handling and treats it like null, so the coroutine resumes on the
    /// next frame. Unity resumes it after the next physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool k = Time.realtimeSinceStartup < m_WaitUntil - 1e-5f;
                if (!k) m_WaitUntil = -1f;
                return k;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            m_Done = true; m_Progress = 1f;
            var c = completed; if (c != null) Engine.Safe(() => c(this));
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName = null)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.isDestroyed || mb.m_GameObject.isTemplate || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour mb, object what)
        {
            foreach (var co in running.ToArray())
                if (co.owner == (object)mb && (co == what || co.root == what || (what is string && co.methodName == (string)what))) Finish(co);
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)mb) Finish(co);
        }
        internal static void Clear() { running.Clear(); }

        static void Finish(Coroutine co) { co.done = true; co.stack.Clear(); co.wait = null; running.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done) return false;
            if (endOfFrame) return co.endOfFrame;
            if (co.endOfFrame || co.lastFrame >= Time.frameCount) return false;
            var w = co.wait;
            if (w == null) return true;
            if (w is WaitForSeconds) return (co.realtime ? Time.unscaledTime : Time.time) >= co.resumeAt - 1e-5f;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.owner.isDestroyed) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        // runs the coroutine until its next wait
        static void Step(Coroutine co)
        {
            co.wait = null; co.endOfFrame = false;
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); Finish(co); return; }
                if (co.done) return;   // stopped from inside
                if (!moved) { co.stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
                if (cur is Coroutine) { if (((Coroutine)cur).done) continue; co.wait = cur; return; }
                if (cur is WaitForSeconds) { co.wait = cur; co.realtime = false; co.resumeAt = Time.time + ((WaitForSeconds)cur).m_Seconds; return; }
                if (cur is WaitForEndOfFrame) { co.endOfFrame = true; return; }
                if (cur is AsyncOperation) { if (((AsyncOperation)cur).isDone) continue; co.wait = cur; return; }
                return;   // null and anything else: next frame
            }
        }
    }
}
