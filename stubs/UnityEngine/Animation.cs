// Stand-in for the Unity engine's animation types (AnimationCurve, Keyframe, Animator, Animation, AnimationClip, AnimationState, RuntimeAnimatorController, StateMachineBehaviour): curves evaluate for real; animators keep their parameters and states, and a played state reaches its end after its clip length (1 s when unknown).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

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
        public Keyframe this[int index] { get { return m_keys[index]; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        void Sort() { m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key) { m_keys.Add(key); Sort(); return m_keys.IndexOf(key); }
        public int MoveKey(int index, Keyframe key) { m_keys[index] = key; Sort(); return m_keys.IndexOf(key); }
        public void RemoveKey(int index) { m_keys.RemoveAt(index); }
        public void SmoothTangents(int index, float weight) { }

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
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return Linear(timeStart, value, timeEnd, value); }
    }

    public partial class Motion : Object { public virtual float averageDuration { get { return 0f; } } public bool isLooping { get; set; } }

    public sealed partial class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool empty { get { return m_curves.Count == 0; } }
        public Bounds localBounds { get; set; }
        public AnimationEvent[] events { get { return m_events.ToArray(); } set { m_events = value != null ? new List<AnimationEvent>(value) : new List<AnimationEvent>(); } }
        List<AnimationEvent> m_events = new List<AnimationEvent>();
        readonly Dictionary<string, AnimationCurve> m_curves = new Dictionary<string, AnimationCurve>();
        public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_curves[relativePath + "|" + type?.Name + "|" + propertyName] = curve;
            if (curve != null && curve.length > 0) length = Math.Max(length, curve[curve.length - 1].time);
        }
        public void ClearCurves() { m_curves.Clear(); }
        public void SampleAnimation(GameObject go, float time) { }
        public void EnsureQuaternionContinuity() { }
    }

    public sealed partial class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
    }

    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public partial class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_over = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get { return m_over.TryGetValue(name, out var c) ? c : null; } set { m_over[name] = value; } }
        public AnimationClip this[AnimationClip clip] { get { return clip == null ? null : this[clip.name]; } set { if (clip != null) this[clip.name] = value; } }
        public int overridesCount { get { return m_over.Count; } }
    }

    public partial struct AnimatorStateInfo
    {
        internal int m_name, m_path;
        internal float m_normalized, m_length, m_speed;
        internal bool m_loop;
        internal string m_tag;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_name || h == m_path; }
        public int fullPathHash { get { return m_path; } }
        public int shortNameHash { get { return m_name; } }
        [Obsolete] public int nameHash { get { return m_path; } }
        public float normalizedTime { get { return m_normalized; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }
        public float speedMultiplier { get { return 1f; } }
        public int tagHash { get { return Animator.StringToHash(m_tag ?? ""); } }
        public bool IsTag(string tag) { return tag == (m_tag ?? ""); }
        public bool loop { get { return m_loop; } }
    }
    public partial struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
    public partial struct AnimatorTransitionInfo { public bool IsName(string name) { return false; } public float normalizedTime { get { return 0f; } } public int nameHash { get { return 0; } } }

    public partial class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    // Keeps parameters; a played state runs from normalizedTime 0 to 1 over its clip length (1 s when no clip of that name is known).
    public partial class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        readonly Dictionary<int, (int state, float start, float length)> m_layers = new Dictionary<int, (int, float, float)>();
        readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();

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
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool hasBoundPlayables { get { return false; } }
        public bool isInitialized { get { return true; } }
        public bool isHuman { get { return false; } }
        public bool hasRootMotion { get { return false; } }
        public int layerCount { get { return Math.Max(1, m_layers.Count); } }
        public bool fireEvents { get; set; } = true;
        public AnimatorControllerParameter[] parameters { get { return m_params.Select(kv => new AnimatorControllerParameter { name = NameOf(kv.Key), type = kv.Value is bool ? AnimatorControllerParameterType.Bool : kv.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float }).ToArray(); } }
        public int parameterCount { get { return m_params.Count; } }
        static string NameOf(int h) { lock (s_names) return s_names.TryGetValue(h, out var n) ? n : h.ToString(); }

        T GetP<T>(int id) { return m_params.TryGetValue(id, out var v) && v is T t ? t : default; }
        public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_params[id] = value; }
        public bool GetBool(string name) { return GetP<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return GetP<bool>(id); }
        public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_params[id] = value; }
        public int GetInteger(string name) { return GetP<int>(StringToHash(name)); }
        public int GetInteger(int id) { return GetP<int>(id); }
        public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_params[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetP<float>(StringToHash(name)); }
        public float GetFloat(int id) { return GetP<float>(id); }
        public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_params[id] = true; }
        public void ResetTrigger(string name) { m_params.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_params.Remove(id); }
        public bool IsParameterControlledByCurve(string name) { return false; }

        float ClipLength(int stateHash)
        {
            string n = NameOf(stateHash);
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null) foreach (var c in clips) if (c != null && (c.name == n || n.EndsWith("." + c.name))) return c.length;
            return 1f;
        }
        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            float len = ClipLength(stateNameHash);
            float nt = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_layers[Math.Max(0, layer)] = (stateNameHash, Time.time - nt * len, len);
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Play(stateName, layer, 0f); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_layers.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo { m_normalized = 1f, m_length = 0f, m_speed = speed };
            float nt = s.length <= 0f ? 1f : (Time.time - s.start) * speed / s.length;
            return new AnimatorStateInfo { m_name = s.state, m_path = s.state, m_normalized = nt, m_length = s.length, m_speed = speed };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) { return 0; }
        public bool IsInTransition(int layerIndex) { return false; }
        public bool HasState(int layerIndex, int stateID) { return true; }
        public int GetLayerIndex(string layerName) { return 0; }
        public string GetLayerName(int layerIndex) { return "Base Layer"; }
        public float GetLayerWeight(int layerIndex) { return m_layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }
        public void Update(float deltaTime) { }
        public void Rebind() { m_layers.Clear(); }
        public void StopPlayback() { }
        public void StartPlayback() { }
        public float playbackTime { get; set; }
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }
        public void WriteDefaultValues() { }
    }
    public enum HumanBodyBones { Hips = 0, Head = 10, LastBone = 55 }
    public partial class Avatar : Object { public bool isValid { get { return true; } } public bool isHuman { get { return false; } } }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public sealed partial class AnimationState
    {
        internal Animation m_owner;
        internal float m_start = float.NaN;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float time
        {
            get { return float.IsNaN(m_start) ? 0f : (Time.time - m_start) * speed; }
            set { m_start = Time.time - (speed == 0 ? 0 : value / speed); }
        }
        public float normalizedTime { get { return length <= 0f ? 1f : time / length; } set { time = value * length; } }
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
        public AnimationClip clip { get { return m_clip; } set { m_clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }
        public bool isPlaying { get { return m_states.Any(s => s.Running); } }
        public AnimationState this[string name] { get { return GetState(name); } }
        AnimationState GetState(string name) { return m_states.FirstOrDefault(s => s.name == name); }
        public int GetClipCount() { return m_states.Count; }
        public AnimationClip GetClip(string name) { return GetState(name)?.clip; }
        public void AddClip(AnimationClip clip, string newName)
        {
            var s = GetState(newName);
            if (s == null) { s = new AnimationState { m_owner = this, name = newName }; m_states.Add(s); }
            s.clip = clip;
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
        public bool Play() { return m_clip != null && Play(m_clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            var s = GetState(animation);
            if (s == null) return false;
            foreach (var o in m_states) if (o != s) o.enabled = false;
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return GetState(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return GetState(animation); }
        public AnimationState CrossFadeQueued(string animation) { Play(animation); return GetState(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { Play(animation); return GetState(animation); }
        public void Blend(string animation) { }
        public void Blend(string animation, float targetWeight, float fadeLength) { }
        public void Stop() { foreach (var s in m_states) s.enabled = false; }
        public void Stop(string name) { var s = GetState(name); if (s != null) s.enabled = false; }
        public void Rewind() { foreach (var s in m_states) s.time = 0f; }
        public void Rewind(string name) { var s = GetState(name); if (s != null) s.time = 0f; }
        public void Sample() { }
        public bool IsPlaying(string name) { var s = GetState(name); return s != null && s.Running; }
        public IEnumerator GetEnumerator() { return m_states.ToList().GetEnumerator(); }
        internal override void OnActiveChanged() { if (isActiveAndEnabled && playAutomatically && m_clip != null && !isPlaying) Play(); }
        internal override void OnAdded() { }
    }
}
