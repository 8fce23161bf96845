// Stand-in for the Unity engine's coroutine types: Coroutine, the yield instructions and AsyncOperation, resumed by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_resumeFrame;
        internal float m_resumeTime;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_stack.Clear();
            m_owner?.m_coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return m_wait is WaitForEndOfFrame; } }

        internal bool IsReady()
        {
            if (m_done) return false;
            if (Time.frameCount < m_resumeFrame) return false;
            switch (m_wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= m_resumeTime;
                case Coroutine c: return c.m_done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the routine until its next yield (nested enumerators run in place).
        internal void Advance()
        {
            while (m_stack.Count > 0 && !m_done)
            {
                var e = m_stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (m_done) return;
                if (!moved) { m_stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = y;
                m_resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds ws) m_resumeTime = Time.time + ws.m_Seconds;
                if (y is WaitForEndOfFrame) m_resumeFrame = Time.frameCount;
                if (y is Coroutine c && c.m_done) m_resumeFrame = Time.frameCount;
                if (y is AsyncOperation op && op.isDone) m_resumeFrame = Time.frameCount;
                return;
            }
            if (!m_done) Stop();
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) m_WaitUntilTime = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntilTime = -1f; }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // An operation that the player loop polls once a frame until it is done.
    public partial class AsyncOperation : YieldInstruction
    {
        bool m_isDone;
        Action<AsyncOperation> m_completed;
        internal Func<bool> m_poll;
        internal int m_readyFrame;

        public AsyncOperation() { }
        internal AsyncOperation(Func<bool> poll, bool register = true)
        {
            m_poll = poll;
            m_readyFrame = Time.frameCount + 1;
            if (register) PlayerLoopRunner.AddOperation(this);
        }

        public bool isDone { get { return m_isDone; } }
        public bool allowSceneActivation { get; set; } = true;

        // Returns true once finished.
        internal bool Poll()
        {
            if (m_isDone) return true;
            if (Time.frameCount < m_readyFrame) return false;
            // Poll does not read allowSceneActivation. In Unity, setting it to false holds a scene
            // load at 0.9 progress, with isDone staying false until it is set back to true.
            if (m_poll != null && !m_poll()) return false;
            Complete();
            return true;
        }
        internal Action m_onComplete;
        internal virtual void OnComplete() { m_onComplete?.Invoke(); }
        internal void Complete()
        {
            if (m_isDone) return;
            OnComplete();
            m_isDone = true;
            var c = m_completed; m_completed = null;
            if (c != null) { try { c(this); } catch (Exception ex) { Debug.LogException(ex); } }
        }
    }
}
