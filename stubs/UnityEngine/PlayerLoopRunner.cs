// Stand-in for the Unity engine's player loop: advances Time one frame at a time and runs Start, Update, coroutines, LateUpdate, Invoke, async operations and destroys.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class PlayerLoopRunner
    {
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Scheduled> s_scheduled = new List<Scheduled>();
        static readonly LoopSyncContext s_syncContext = new LoopSyncContext();
        static bool s_inFrame;

        partial class Scheduled
        {
            public float time, repeat;
            public Action action;
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
        }

        /// <summary>Simulated seconds per frame (unscaled). Default 1/30.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;
        /// <summary>True while Step() is running.</summary>
        public static bool InFrame { get { return s_inFrame; } }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (SynchronizationContext.Current == null) SynchronizationContext.SetSynchronizationContext(s_syncContext);
            s_inFrame = true;
            try
            {
                // Each frame adds exactly FrameTime to the clock, however long the frame really
                // took. Unity instead measures the real time that passed between frames, so its
                // step size varies.
                Time.Advance(FrameTime);
                s_syncContext.RunPending();
                RunScheduled();
                PollOperations();
                foreach (var b in Snapshot())
                {
                    if (!b.m_enabledState || b.m_started || b.m_destroyed) continue;
                    b.m_started = true;
                    b.CallMessage("Start");
                }
                CallAll("Update");
                ResumeCoroutines(false);
                CallAll("LateUpdate");
                ResumeCoroutines(true);
                s_syncContext.RunPending();
                while (s_endOfFrame.Count > 0) { var a = s_endOfFrame[0]; s_endOfFrame.RemoveAt(0); try { a(); } catch (Exception ex) { Debug.LogException(ex); } }
                ProcessDestroys();
            }
            finally { s_inFrame = false; }
        }

        /// <summary>Runs n frames.</summary>
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames pass; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        /// <summary>Destroys every object and clears the loop's queues (for a fresh start).</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.s_all.ToArray()) if (g.transform.parent == null) g.DestroyNow();
            // The parts of prefab assets (a screen's _xPrefab) are no scene objects: they leave the scene's list with it.
            GameObject.s_all.RemoveAll(g => g.transform.root.gameObject.m_isAsset);
            s_behaviours.Clear(); s_coroutines.Clear(); s_operations.Clear(); s_destroyQueue.Clear(); s_scheduled.Clear(); s_endOfFrame.Clear();
        }

        /// <summary>Sends a message (e.g. OnApplicationPause with true) to every active behaviour, as the engine does for application events.</summary>
        public static void Broadcast(string message, object argument = null)
        {
            foreach (var b in Snapshot())
            {
                if (b.m_destroyed || b.m_gameObject == null || !b.m_gameObject.activeInHierarchy) continue;
                var m = FindMethod(b.GetType(), message, argument);
                if (m != null) SafeInvoke(b, m, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
        }

        static MonoBehaviour[] Snapshot()
        {
            s_behaviours.RemoveAll(b => b.m_destroyed);
            return s_behaviours.ToArray();
        }

        static void CallAll(string message)
        {
            foreach (var b in Snapshot())
                if (b.m_enabledState && b.m_started && !b.m_destroyed && HasMethod(b.GetType(), message)) b.CallMessage(message);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            s_coroutines.RemoveAll(c => c.m_done);
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                var owner = c.m_owner;
                if (owner == null || owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.WaitsForEndOfFrame != endOfFrame) continue;
                if (c.IsReady()) c.Advance();
            }
        }

        static void PollOperations()
        {
            foreach (var op in s_operations.ToArray()) if (op.Poll()) s_operations.Remove(op);
        }

        static void RunScheduled()
        {
            foreach (var s in s_scheduled.ToArray())
            {
                if (Time.time < s.time || !s_scheduled.Contains(s)) continue;
                if (s.repeat > 0f) s.time += s.repeat; else s_scheduled.Remove(s);
                if (s.owner != null)
                {
                    if (s.owner.m_destroyed) { s_scheduled.Remove(s); continue; }
                    if (!s.owner.m_gameObject.activeInHierarchy) continue;
                    SafeInvoke(s.owner, s.method, null);
                }
                else
                {
                    try { s.action(); } catch (Exception ex) { Debug.LogException(ex); }
                }
            }
        }

        static void ProcessDestroys()
        {
            while (s_destroyQueue.Count > 0)
            {
                var list = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (var o in list) o.DestroyNow();
            }
        }

        // ---- registration (used by the engine stand-in) ----
        static readonly List<Action> s_endOfFrame = new List<Action>();
        internal static void AtEndOfFrame(Action a) { s_endOfFrame.Add(a); }
        internal static void Register(MonoBehaviour b) { s_behaviours.Add(b); }
        internal static void AddCoroutine(Coroutine c) { s_coroutines.Add(c); }
        internal static void AddOperation(AsyncOperation op) { s_operations.Add(op); }
        internal static void QueueDestroy(Object o) { s_destroyQueue.Add(o); }
        internal static void Schedule(float time, Action action) { s_scheduled.Add(new Scheduled { time = time, action = action }); }
        internal static void ScheduleInvoke(MonoBehaviour owner, string name, MethodInfo m, float delay, float repeat)
        {
            s_scheduled.Add(new Scheduled { time = Time.time + delay, repeat = repeat, owner = owner, name = name, method = m });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            s_scheduled.RemoveAll(s => s.owner == (object)owner && (name == null || s.name == name));
        }

        // ---- reflection helpers ----
        static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static bool HasMethod(Type t, string name) { return Methods(t, name).Length > 0; }

        static MethodInfo[] Methods(Type t, string name)
        {
            lock (s_methods)
            {
                if (s_methods.TryGetValue((t, name), out var ms)) return ms;
                var list = new List<MethodInfo>();
                for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(x, m)))
                            list.Add(m);
                ms = list.ToArray();
                s_methods[(t, name)] = ms;
                return ms;
            }
        }
        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            var pa = a.GetParameters(); var pb = b.GetParameters();
            return pa.Length == pb.Length && pa.Select(p => p.ParameterType).SequenceEqual(pb.Select(p => p.ParameterType));
        }

        // Finds the method a message or Invoke names: one taking no argument, or one taking the value.
        internal static MethodInfo FindMethod(Type t, string name, object value)
        {
            var ms = Methods(t, name);
            if (value != null)
            {
                foreach (var m in ms) { var p = m.GetParameters(); if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return m; }
            }
            else
            {
                foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
                foreach (var m in ms) { var p = m.GetParameters(); if (p.Length == 1 && (!p[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(p[0].ParameterType) != null)) return m; }
            }
            foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
            return null;
        }

        internal static object SafeInvoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception ex) { Debug.LogException(ex, target as Object); return null; }
        }

        // Runs continuations posted from other threads (await) on the loop, as Unity's synchronization context does.
        sealed partial class LoopSyncContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> m_queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { m_queue.Enqueue((d, state)); }
            /// <summary>
            /// The callback runs at once, on the thread that called Send. Unity's context, when
            /// Send is called from another thread, queues the callback and blocks until the main
            /// thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override SynchronizationContext CreateCopy() { return this; }
            public void RunPending()
            {
                int n = m_queue.Count;
                while (n-- > 0 && m_queue.TryDequeue(out var item))
                {
                    try { item.Item1(item.Item2); } catch (Exception ex) { Debug.LogException(ex); }
                }
            }
        }
    }
}
