// Stand-in for the Unity engine's animation types (AnimationCurve, Keyframe, Animator, Animation, AnimationClip, AnimationState, RuntimeAnimatorController, StateMachineBehaviour): curves evaluate for real; animators keep their parameters and states, and a played state reaches its end after its clip length (1 s when unknown).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    [Serializable]
    public partial struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; weightedMode = 0; inWeight = 0; outWeight = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; weightedMode = 0; inWeight = 0; outWeight = 0; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float inWeight { get; set; }
        public float outWeight { get; set; }
        public int weightedMode { get; set; }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) m_keys.AddRange(keys); Sort(); }
        public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys = value != null ? new List<Keyframe>(value) : new List<Keyframe>(); Sort(); } }
        public int length { get { return m_keys.Count; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        void Sort() { m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

        // Hermite interpolation between keys, as Unity evaluates curves.
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_keys[0].value;
            float start = m_keys[0].time, end = m_keys[n - 1].time, len = end - start;
            if (len > 0f && (time < start || time > end))
            {
                var mode = time < start ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, len);
                else if (mode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, len);
            }
            if (time <= start) return m_keys[0].value;
            if (time >= end) return m_keys[n - 1].value;
            int i = 1;
            while (i < n && m_keys[i].time < time) i++;
            var k0 = m_keys[i - 1]; var k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt;
            // inWeight, outWeight and weightedMode are never read, so weighted keys evaluate as
            // unweighted Hermite segments, unlike Unity.
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
            float t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * m1;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0));
        }
    }

    public partial class Motion : Object { }

    public sealed partial class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool empty { get { return m_curves.Count == 0; } }
        readonly Dictionary<string, AnimationCurve> m_curves = new Dictionary<string, AnimationCurve>();
    }

    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public partial class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public partial struct AnimatorStateInfo
    {
        internal int m_name, m_path;
        internal float m_normalized, m_length, m_speed;
        internal bool m_loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_name || h == m_path; }
        public int fullPathHash { get { return m_path; } }
        public float normalizedTime { get { return m_normalized; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }
        public bool loop { get { return m_loop; } }
    }
    public partial struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } }

    // Keeps parameters; a played state runs from normalizedTime 0 to 1 over its clip length (1 s when no clip of that name is known).
    public partial class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        readonly Dictionary<int, (int state, float start, float length)> m_layers = new Dictionary<int, (int, float, float)>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                lock (s_names) s_names[h] = name;
                return h;
            }
        }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        static string NameOf(int h) { lock (s_names) return s_names.TryGetValue(h, out var n) ? n : h.ToString(); }
        public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_params[id] = value; }
        public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { m_params.Remove(StringToHash(name)); }

        /// <summary>
        /// A state's length comes from a controller clip whose name equals the state name or ends
        /// its dotted path, else 1 s; Unity takes it from the motion the state holds.
        /// </summary>
        float ClipLength(int stateHash)
        {
            string n = NameOf(stateHash);
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null) foreach (var c in clips) if (c != null && (c.name == n || n.EndsWith("." + c.name))) return c.length;
            return 1f;
        }
        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            float len = ClipLength(stateNameHash);
            // Negative infinity, the default of Play(string), restarts the state at 0 even when it
            // is already playing, where Unity lets a playing state go on from its current time.
            float nt = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            // A layer of -1 means layer 0 here, where Unity plays the first state of that name on
            // any layer.
            m_layers[Math.Max(0, layer)] = (stateNameHash, Time.time - nt * len, len);
        }
        /// <summary>
        /// No blending: both CrossFade forms jump straight to the state and ignore the transition
        /// duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateHashName, layer, normalizedTimeOffset); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_layers.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo { m_normalized = 1f, m_length = 0f, m_speed = speed };
            float nt = s.length <= 0f ? 1f : (Time.time - s.start) * speed / s.length;
            return new AnimatorStateInfo { m_name = s.state, m_path = s.state, m_normalized = nt, m_length = s.length, m_speed = speed };
        }
        /// <summary>
        /// Always empty, where Unity lists the clips of the current state.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        /// <summary>
        /// Does nothing; state time follows Time.time alone, where Unity's Update advances the
        /// animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed partial class AnimationState
    {
        internal Animation m_owner;
        internal float m_start = float.NaN;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float time
        {
            get { return float.IsNaN(m_start) ? 0f : (Time.time - m_start) * speed; }
            set { m_start = Time.time - (speed == 0 ? 0 : value / speed); }
        }
        internal bool Running
        {
            get
            {
                if (!enabled) return false;
                var mode = wrapMode == WrapMode.Default ? m_owner.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                return time < length;
            }
        }
    }

    // Legacy animation: states per clip; a played state runs for its clip's length.
    public sealed partial class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return m_states.Any(s => s.Running); } }
        AnimationState GetState(string name) { return m_states.FirstOrDefault(s => s.name == name); }
        public bool Play() { return m_clip != null && Play(m_clip.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        /// <summary>
        /// The mode is ignored: every other state is disabled, where Unity's StopSameLayer stops
        /// only states on the same layer.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            var s = GetState(animation);
            if (s == null) return false;
            foreach (var o in m_states) if (o != s) o.enabled = false;
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        public IEnumerator GetEnumerator() { return m_states.ToList().GetEnumerator(); }
        internal override void OnActiveChanged() { if (isActiveAndEnabled && playAutomatically && m_clip != null && !isPlaying) Play(); }
        internal override void OnAdded() { }
    }
}
