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
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, Rectangle = 18 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }
    public enum LineAlignment { View = 0, TransformZ = 1 }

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
                if (float.IsNaN(m_playStart) || m_paused) return false;
                var m = main;
                return m.loop || Time.time - m_playStart < m.duration + m.startDelay.constant + m.startLifetime.constant;
            }
        }
        public bool isEmitting { get { return isPlaying; } }
        public bool isStopped { get { return !isPlaying && !m_paused; } }
        public bool isPaused { get { return m_paused; } }
        public int particleCount { get { return 0; } }
        public float time { get { return float.IsNaN(m_playStart) ? 0f : Time.time - m_playStart; } set { m_playStart = Time.time - value; } }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        [Obsolete] public bool enableEmission { get { return emission.enabled; } set { var e = emission; e.enabled = value; } }
        [Obsolete] public float emissionRate { get { return emission.rateOverTimeMultiplier; } set { var e = emission; e.rateOverTimeMultiplier = value; } }
        [Obsolete] public float startDelay { get { return main.startDelay.constant; } set { var m = main; m.startDelay = value; } }
        [Obsolete] public bool loop { get { return main.loop; } set { var m = main; m.loop = value; } }
        [Obsolete] public float playbackSpeed { get { return main.simulationSpeed; } set { var m = main; m.simulationSpeed = value; } }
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
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Systems(withChildren)) { p.m_playStart = float.NaN; p.m_paused = false; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.isPlaying) return true; return false; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { foreach (var p in Systems(withChildren)) { p.m_playStart = Time.time - t; p.m_paused = true; } }
        public void Emit(int count) { }
        [Obsolete] public void Emit(Particle particle) { }
        public void Emit(EmitParams emitParams, int count) { }
        public int GetParticles(Particle[] particles) { return 0; }
        public int GetParticles(Particle[] particles, int size) { return 0; }
        public void SetParticles(Particle[] particles) { }
        public void SetParticles(Particle[] particles, int size) { }
        public void TriggerSubEmitter(int subEmitterIndex) { }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
        public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }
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
            public float startDelayMultiplier { get { return startDelay.constant; } set { startDelay = value; } }
            public MinMaxCurve startLifetime { get { return ps.Get("startLifetime", new MinMaxCurve(5f)); } set { ps.Set("startLifetime", value); } }
            public float startLifetimeMultiplier { get { return startLifetime.constant; } set { startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.Get("startSpeed", new MinMaxCurve(5f)); } set { ps.Set("startSpeed", value); } }
            public float startSpeedMultiplier { get { return startSpeed.constant; } set { startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.Get("startSize", new MinMaxCurve(1f)); } set { ps.Set("startSize", value); } }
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
            public float rateOverTimeMultiplier { get { return rateOverTime.constant; } set { rateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return ps.Get("emission.rateDist", new MinMaxCurve(0f)); } set { ps.Set("emission.rateDist", value); } }
            public int burstCount { get { return ps.Get("emission.bursts", new Burst[0]).Length; } set { } }
            public void SetBursts(Burst[] bursts) { ps.Set("emission.bursts", bursts); }
            public int GetBursts(Burst[] bursts) { var b = ps.Get("emission.bursts", new Burst[0]); Array.Copy(b, bursts, Math.Min(b.Length, bursts.Length)); return b.Length; }
            public void SetBurst(int index, Burst burst) { var b = ps.Get("emission.bursts", new Burst[0]); if (index < b.Length) b[index] = burst; }
            public Burst GetBurst(int index) { return ps.Get("emission.bursts", new Burst[0])[index]; }
        }
        public partial struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("shape.enabled", true); } set { ps.Set("shape.enabled", value); } }
            public ParticleSystemShapeType shapeType { get { return ps.Get("shape.type", ParticleSystemShapeType.Cone); } set { ps.Set("shape.type", value); } }
            public float radius { get { return ps.Get("shape.radius", 1f); } set { ps.Set("shape.radius", value); } }
            public float angle { get { return ps.Get("shape.angle", 25f); } set { ps.Set("shape.angle", value); } }
            public Vector3 scale { get { return ps.Get("shape.scale", Vector3.one); } set { ps.Set("shape.scale", value); } }
            public Vector3 position { get { return ps.Get("shape.position", Vector3.zero); } set { ps.Set("shape.position", value); } }
            public Vector3 rotation { get { return ps.Get("shape.rotation", Vector3.zero); } set { ps.Set("shape.rotation", value); } }
            public Mesh mesh { get { return ps.Get<Mesh>("shape.mesh", null); } set { ps.Set("shape.mesh", value); } }
        }
        public partial struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("col.enabled", false); } set { ps.Set("col.enabled", value); } }
            public MinMaxGradient color { get { return ps.Get("col.color", new MinMaxGradient(Color.white)); } set { ps.Set("col.color", value); } }
        }
        public partial struct SizeOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("sol.enabled", false); } set { ps.Set("sol.enabled", value); } }
            public MinMaxCurve size { get { return ps.Get("sol.size", new MinMaxCurve(1f)); } set { ps.Set("sol.size", value); } }
            public float sizeMultiplier { get { return size.constant; } set { size = value; } }
        }
        public partial struct RotationOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal RotationOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("rol.enabled", false); } set { ps.Set("rol.enabled", value); } }
            public MinMaxCurve z { get { return ps.Get("rol.z", new MinMaxCurve(0f)); } set { ps.Set("rol.z", value); } }
        }
        public partial struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("vol.enabled", false); } set { ps.Set("vol.enabled", value); } }
            public MinMaxCurve x { get { return ps.Get("vol.x", new MinMaxCurve(0f)); } set { ps.Set("vol.x", value); } }
            public MinMaxCurve y { get { return ps.Get("vol.y", new MinMaxCurve(0f)); } set { ps.Set("vol.y", value); } }
            public MinMaxCurve z { get { return ps.Get("vol.z", new MinMaxCurve(0f)); } set { ps.Set("vol.z", value); } }
        }
        public partial struct TextureSheetAnimationModule
        {
            readonly ParticleSystem ps;
            internal TextureSheetAnimationModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.Get("tsa.enabled", false); } set { ps.Set("tsa.enabled", value); } }
            public int numTilesX { get { return ps.Get("tsa.x", 1); } set { ps.Set("tsa.x", value); } }
            public int numTilesY { get { return ps.Get("tsa.y", 1); } set { ps.Set("tsa.y", value); } }
            public MinMaxCurve frameOverTime { get { return ps.Get("tsa.frame", new MinMaxCurve(0f)); } set { ps.Set("tsa.frame", value); } }
            public float frameOverTimeMultiplier { get { return frameOverTime.constant; } set { frameOverTime = value; } }
            public MinMaxCurve startFrame { get { return ps.Get("tsa.start", new MinMaxCurve(0f)); } set { ps.Set("tsa.start", value); } }
            public float startFrameMultiplier { get { return startFrame.constant; } set { startFrame = value; } }
            public int cycleCount { get { return ps.Get("tsa.cycles", 1); } set { ps.Set("tsa.cycles", value); } }
            public int rowIndex { get { return ps.Get("tsa.row", 0); } set { ps.Set("tsa.row", value); } }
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
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get { return curve; } set { curve = value; } }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }
            public float Evaluate(float time) { return mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : constantMax; }
            public float Evaluate(float time, float lerpFactor) { return mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerpFactor) : Evaluate(time); }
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
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get { return gradient; } set { gradient = value; } }
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public Color Evaluate(float time) { return mode == ParticleSystemGradientMode.Gradient && gradient != null ? gradient.Evaluate(time) : colorMax; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }
        public partial struct Burst
        {
            public Burst(float time, short count) : this() { this.time = time; this.count = count; cycleCount = 1; }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; count = new MinMaxCurve(minCount, maxCount); cycleCount = 1; }
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
        }
        public partial struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public float rotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public Color32 startColor { get; set; }
            public uint randomSeed { get; set; }
            public float angularVelocity { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public Vector3 angularVelocity3D { get; set; }
            public Color32 color { get { return startColor; } set { startColor = value; } }
            public float size { get { return startSize; } set { startSize = value; } }
            public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
        }
        public partial struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public bool applyShapeToPosition { get; set; }
        }

        internal override void OnAdded() { }
    }

    public sealed partial class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float minParticleSize { get; set; }
        public Vector3 pivot { get; set; }
        public Material trailMaterial { get; set; }
        public float sortingFudge { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    [Serializable]
    public partial struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable]
    public partial struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public partial class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode { get; set; }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        public Color Evaluate(float time)
        {
            Color c = Color.white; float a = 1f;
            var ck = colorKeys; var ak = alphaKeys;
            if (ck != null && ck.Length > 0)
            {
                c = ck[0].color;
                for (int i = 0; i < ck.Length; i++)
                {
                    if (time <= ck[i].time) { c = i == 0 || mode == GradientMode.Fixed ? ck[i].color : Color.Lerp(ck[i - 1].color, ck[i].color, Mathf.InverseLerp(ck[i - 1].time, ck[i].time, time)); break; }
                    c = ck[i].color;
                }
            }
            if (ak != null && ak.Length > 0)
            {
                a = ak[0].alpha;
                for (int i = 0; i < ak.Length; i++)
                {
                    if (time <= ak[i].time) { a = i == 0 || mode == GradientMode.Fixed ? ak[i].alpha : Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, Mathf.InverseLerp(ak[i - 1].time, ak[i].time, time)); break; }
                    a = ak[i].alpha;
                }
            }
            c.a = a;
            return c;
        }
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public int positionCount { get { return m_positions.Length; } set { Array.Resize(ref m_positions, Math.Max(0, value)); } }
        [Obsolete] public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
        public void SetPositions(Vector3[] positions) { m_positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { Array.Copy(m_positions, positions, Math.Min(positions.Length, m_positions.Length)); return m_positions.Length; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }
    }

    public sealed partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; }
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }
}
