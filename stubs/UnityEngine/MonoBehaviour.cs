// Stand-in for the Unity engine's MonoBehaviour: the script lifecycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_enabledState;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        internal void CallMessage(string name)
        {
            var m = PlayerLoopRunner.FindMethod(GetType(), name, null);
            if (m == null || m.GetParameters().Length != 0) return;
            var r = PlayerLoopRunner.SafeInvoke(this, m, null);
            if (r is IEnumerator e && (name == "Start" || name == "OnEnable") && !m_destroyed) StartCoroutine(e);
        }

        // Brings Awake/OnEnable/OnDisable up to date with the object's activation and this behaviour's enabled flag.
        internal void RefreshState()
        {
            if (m_destroyed || m_gameObject == null) return;
            if (!m_awoken && m_gameObject.m_hierActive)
            {
                m_awoken = true;
                CallMessage("Awake");
            }
            bool should = !m_destroyed && m_awoken && m_enabled && m_gameObject.m_hierActive;
            if (should == m_enabledState) return;
            m_enabledState = should;
            if (!should && !m_gameObject.m_hierActive) StopAllCoroutines();
            CallMessage(should ? "OnEnable" : "OnDisable");
        }
        internal override void OnActiveChanged() { RefreshState(); }

        internal override void MarkDestroyed()
        {
            base.MarkDestroyed();
            StopAllCoroutines();
            CancelInvoke();
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            PlayerLoopRunner.AddCoroutine(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in m_coroutines.ToArray()) c.Stop();
        }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            var m = PlayerLoopRunner.FindMethod(GetType(), methodName, null);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            PlayerLoopRunner.ScheduleInvoke(this, methodName, m, time, repeatRate);
        }
        public void CancelInvoke() { PlayerLoopRunner.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoopRunner.CancelInvoke(this, methodName); }
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            var m = PlayerLoopRunner.FindMethod(type, "Awake", null);
            if (m != null) PlayerLoopRunner.SafeInvoke(so, m, null);
            m = PlayerLoopRunner.FindMethod(type, "OnEnable", null);
            if (m != null) PlayerLoopRunner.SafeInvoke(so, m, null);
            return so;
        }
    }
}
