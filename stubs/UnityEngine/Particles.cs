// Stand-in for the Unity engine's ParticleSystem and its module structs, ParticleSystemRenderer, LineRenderer and TrailRenderer: they keep the values set on them; a playing system stops after its duration unless it loops; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public sealed partial class ParticleSystem : Component
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        internal T Get<T>(string key, T def) { return m_values.TryGetValue(key, out var v) && v is T t ? t : def; }
        internal void Set(string key, object value) { m_values[key] = value; }

        float m_playStart = float.NaN;
        bool m_paused;
        public bool isPlaying
        {
            get
            {
                // Only constants are used and no particles are counted. With loop false, a played
                // system counts as playing for duration plus start delay plus start lifetime; the
                // defaults 5 + 0 + 5 give ten seconds. Unity instead keeps a system playing while
                // any of its particles are still alive.
                if (float.IsNaN(m_playStart) || m_paused) return false;
                var m = main;
                return m.loop || Time.time - m_playStart < m.duration + m.startDelay.constant + m.startLifetime.constant;
            }
        }
        /// <summary>
        /// The getter grows without bound, even when the system loops, while Unity's time wraps
        /// back to zero at the end of each loop of the duration.
        /// </summary>
        public float time { get { return float.IsNaN(m_playStart) ? 0f : Time.time - m_playStart; } set { m_playStart = Time.time - value; } }
        [Obsolete] public bool enableEmission { get { return emission.enabled; } set { var e = emission; e.enabled = value; } }
        [Obsolete] public float emissionRate { get { return emission.rateOverTimeMultiplier; } set { var e = emission; e.rateOverTimeMultiplier = value; } }
        [Obsolete] public float startDelay { get { return main.startDelay.constant; } set { var m = main; m.startDelay = value; } }
        [Obsolete] public bool loop { get { return main.loop; } set { var m = main; m.loop = value; } }
        [Obsolete] public float duration { get { return main.duration; } }
        [Obsolete] public float startLifetime { get { return main.startLifetime.constant; } set { var m = main; m.startLifetime = value; } }
        [Obsolete] public float startSpeed { get { return main.startSpeed.constant; } set { var m = main; m.startSpeed = value; } }
        [Obsolete] public float startSize { get { return main.startSize.constant; } set { var m = main; m.startSize = value; } }
        [Obsolete] public Color startColor { get { return main.startColor.color; } set { var m = main; m.startColor = value; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { if (!p.m_paused || float.IsNaN(p.m_playStart)) p.m_playStart = Time.time; p.m_paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// The stop behaviour is ignored: the system is at once neither playing nor alive. In
        /// Unity, StopEmitting leaves the living particles to finish, so IsAlive stays true until
        /// they die.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Systems(withChildren)) { p.m_playStart = float.NaN; p.m_paused = false; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        /// <summary>
        /// Only this system is checked, while Unity's IsAlive() also counts the system's children.
        /// </summary>
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.isPlaying) return true; return false; }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        /// <summary>
        /// The restart flag is ignored: the time is always set to t and the system is paused. Unity
        /// advances the current state by t when restart is false, and it simulates particles, which
        /// this stub never does.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { foreach (var p in Systems(withChildren)) { p.m_playStart = Time.time - t; p.m_paused = true; } }
        [Obsolete] public void Emit(Particle particle) { }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        public partial struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.Get("duration", 5f); } set { ps.Set("duration", value); } }
            public bool loop { get { return ps.Get("loop", true); } set { ps.Set("loop", value); } }
            public bool prewarm { get { return ps.Get("prewarm", false); } set { ps.Set("prewarm", value); } }
            public bool playOnAwake { get { return ps.Get("playOnAwake", true); } set { ps.Set("playOnAwake", value); } }
            public MinMaxCurve startDelay { get { return ps.Get("startDelay", new MinMaxCurve(0f)); } set { ps.Set("startDelay", value); } }
            public MinMaxCurve startLifetime { get { return ps.Get("startLifetime", new MinMaxCurve(5f)); } set { ps.Set("startLifetime", value); } }
            public MinMaxCurve startSpeed { get { return ps.Get("startSpeed", new MinMaxCurve(5f)); } set { ps.Set("startSpeed", value); } }
            public MinMaxCurve startSize { get { return ps.Get("startSize", new MinMaxCurve(1f)); } set { ps.Set("startSize", value); } }
            /// <summary>
            /// The getter reads constantMax whatever the mode, and the setter replaces the whole
            /// curve with a constant; a curve-mode value therefore loses its curve. In Unity the
            /// multiplier of a curve-mode value is its curve multiplier.
            /// </summary>
            public float startSizeMultiplier { get { return startSize.constant; } set { startSize = value; } }
            public MinMaxCurve startRotation { get { return ps.Get("startRotation", new MinMaxCurve(0f)); } set { ps.Set("startRotation", value); } }
            public MinMaxGradient startColor { get { return ps.Get("startColor", new MinMaxGradient(Color.white)); } set { ps.Set("startColor", value); } }
            public MinMaxCurve gravityModifier { get { return ps.Get("gravityModifier", new MinMaxCurve(0f)); } set { ps.Set("gravityModifier", value); } }
            public float simulationSpeed { get { return ps.Get("simulationSpeed", 1f); } set { ps.Set("simulationSpeed", value); } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.Get("simulationSpace", ParticleSystemSimulationSpace.Local); } set { ps.Set("simulationSpace", value); } }
            public ParticleSystemScalingMode scalingMode { get { return ps.Get("scalingMode", ParticleSystemScalingMode.Local); } set { ps.Set("scalingMode", value); } }
            public int maxParticles { get { return ps.Get("maxParticles", 1000); } set { ps.Set("maxParticles", value); } }
            public bool useUnscaledTime { get { return ps.Get("useUnscaledTime", false); } set { ps.Set("useUnscaledTime", value); } }
            public ParticleSystemStopAction stopAction { get { return ps.Get("stopAction", ParticleSystemStopAction.None); } set { ps.Set("stopAction", value); } }
            public Transform customSimulationSpace { get { return ps.Get<Transform>("customSimulationSpace", null); } set { ps.Set("customSimulationSpace", value); } }
        }
        public partial struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("emission.enabled", true); } set { ps.Set("emission.enabled", value); } }
            public MinMaxCurve rateOverTime { get { return ps.Get("emission.rate", new MinMaxCurve(10f)); } set { ps.Set("emission.rate", value); } }
            /// <summary>
            /// As with startSizeMultiplier, setting this replaces the rate curve with a constant,
            /// rather than scaling a curve that is already set.
            /// </summary>
            public float rateOverTimeMultiplier { get { return rateOverTime.constant; } set { rateOverTime = value; } }
        }
        public partial struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get { return ps.Get("shape.scale", Vector3.one); } set { ps.Set("shape.scale", value); } }
            public Vector3 position { get { return ps.Get("shape.position", Vector3.zero); } set { ps.Set("shape.position", value); } }
            public Vector3 rotation { get { return ps.Get("shape.rotation", Vector3.zero); } set { ps.Set("shape.rotation", value); } }
        }
        public partial struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient color { get { return ps.Get("col.color", new MinMaxGradient(Color.white)); } set { ps.Set("col.color", value); } }
        }
        public partial struct SizeOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
        }
        public partial struct RotationOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal RotationOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve z { get { return ps.Get("rol.z", new MinMaxCurve(0f)); } set { ps.Set("rol.z", value); } }
        }
        public partial struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve x { get { return ps.Get("vol.x", new MinMaxCurve(0f)); } set { ps.Set("vol.x", value); } }
            public MinMaxCurve y { get { return ps.Get("vol.y", new MinMaxCurve(0f)); } set { ps.Set("vol.y", value); } }
            public MinMaxCurve z { get { return ps.Get("vol.z", new MinMaxCurve(0f)); } set { ps.Set("vol.z", value); } }
        }
        public partial struct TextureSheetAnimationModule
        {
            readonly ParticleSystem ps;
            internal TextureSheetAnimationModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startFrame { get { return ps.Get("tsa.start", new MinMaxCurve(0f)); } set { ps.Set("tsa.start", value); } }
        }

        [Serializable]
        public partial struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        [Serializable]
        public partial struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public partial struct Burst
        {
            public Burst(float time, short count) : this() { this.time = time; this.count = count; cycleCount = 1; }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; count = new MinMaxCurve(minCount, maxCount); cycleCount = 1; }
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
        }
        public partial struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public float rotation { get; set; }
            public Color32 startColor { get; set; }
            public uint randomSeed { get; set; }
            public float angularVelocity { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public Color32 color { get { return startColor; } set { startColor = value; } }
        }

        internal override void OnAdded() { }
    }

    public sealed partial class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    [Serializable]
    public partial struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable]
    public partial struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    [Serializable]
    public partial class Gradient
    {
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public int positionCount { get { return m_positions.Length; } set { Array.Resize(ref m_positions, Math.Max(0, value)); } }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool loop { get; set; }
    }
}
