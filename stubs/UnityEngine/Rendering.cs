// Stand-in for the Unity engine's rendering components (Camera, Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, MeshFilter, Mesh, Light): they keep the values set on them and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public partial class Camera : Behaviour
    {
        static readonly List<Camera> s_cameras = new List<Camera>();
        public Camera() { }
        public static Camera main
        {
            get
            {
                foreach (var c in s_cameras) if (c && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreRender;
        public static Camera[] allCameras { get { return s_cameras.FindAll(c => c && c.isActiveAndEnabled).ToArray(); } }
        internal override void OnAdded()
        {
            s_cameras.RemoveAll(c => !c); s_cameras.Add(this);
            // As a scene places its camera: one still at its parent's origin stands back along -z, where it
            // sees the layout at z = 0 (in pixels, as NGUI lays it out) one unit a screen pixel.
            if (transform.localPosition == Vector3.zero)
                transform.localPosition = new Vector3(0f, 0f, -Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f));
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// The setter ignores its value here, so aspect always follows pixelRect; in Unity a set
        /// aspect holds until ResetAspect.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight; } set { } }
        public RenderTexture targetTexture { get; set; }
        public bool allowMSAA { get; set; } = true;
        public Matrix4x4 worldToCameraMatrix
        {
            get { var m = transform.worldToLocalMatrix; var flip = Matrix4x4.Scale(new Vector3(1, 1, -1)); return flip * m; }
            // Ignored in this stub; Unity makes the camera use a set view matrix until
            // ResetWorldToCameraMatrix.
            set { }
        }
        public Matrix4x4 projectionMatrix
        {
            get { return orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            // Ignored in this stub; Unity keeps a set projection until ResetProjectionMatrix.
            set { }
        }

        // Viewport (0..1) <-> world through the camera's projection.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = projectionMatrix * (worldToCameraMatrix * new Vector4(position.x, position.y, position.z, 1f));
            float w = p.w == 0 ? 1f : p.w;
            return new Vector3((p.x / w + 1f) * 0.5f, (p.y / w + 1f) * 0.5f, -(worldToCameraMatrix.MultiplyPoint(position)).z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float z = position.z;
            float ndcZ;
            if (orthographic) ndcZ = -((-2f / (farClipPlane - nearClipPlane)) * z + (farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane) * -1f);
            else { var pm = projectionMatrix; ndcZ = (pm.m22 * -z + pm.m23) / z; }
            var ndc = new Vector4(position.x * 2f - 1f, position.y * 2f - 1f, ndcZ, 1f);
            var wp = inv * ndc;
            return wp.w == 0 ? (Vector3)wp : new Vector3(wp.x / wp.w, wp.y / wp.w, wp.z / wp.w);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { var v = WorldToViewportPoint(position); return ViewportToScreenPoint(v); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { var r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { var r = pixelRect; return new Vector3(r.width == 0 ? 0 : (position.x - r.x) / r.width, r.height == 0 ? 0 : (position.y - r.y) / r.height, position.z); }
        public Ray ScreenPointToRay(Vector3 pos) { return ViewportPointToRay(ScreenToViewportPoint(pos)); }
        public Ray ViewportPointToRay(Vector3 pos)
        {
            var near = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(pos.x, pos.y, farClipPlane));
            return new Ray(near, far - near);
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which renders the camera's view right away.
        /// </summary>
        public void Render() { }
    }

    public partial class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; m_instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = false; } }
        // The first access to material(s) makes this renderer's own copies, as in Unity.
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; m_instanced = true; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_instanced = true; } }
        void Instance()
        {
            if (m_instanced) return;
            m_instanced = true;
            for (int i = 0; i < m_materials.Length; i++) if (m_materials[i] != null) m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
        }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; }
    }

    public partial class MeshRenderer : Renderer
    {
        // A mesh the prefab rule made for a field (the card template's meshes: FieldEvolMeshTemp, which the evolve effects fill with
        // the frame and the evolved art) carries the card mesh's three material slots (frame, art, class icon), as the model's levels do.
        internal override void OnFilled(Component holder, string field) { if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) }; }
    }
    public partial class SkinnedMeshRenderer : Renderer
    {
    }
    public sealed partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public sealed partial class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
        /// <summary>
        /// Hands back the shared mesh itself (making an empty one only when none is set), unlike
        /// Unity, which gives the filter its own copy on first access.
        /// </summary>
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
    }

    public sealed partial class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        public Mesh() { }
        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        /// <summary>
        /// normals, tangents, uv and triangles hand out the stored array, so writes into it change
        /// the mesh; Unity returns copies, as vertices does here.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (var v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Gives one zero vector per vertex, where Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[m_vertices.Length]; }
        /// <summary>
        /// Gives zero tangents per vertex, where Unity derives them from the normals and UVs.
        /// </summary>
        public void RecalculateTangents() { tangents = new Vector4[m_vertices.Length]; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public partial struct RenderTargetIdentifier
    {
        readonly object m_target;
        public RenderTargetIdentifier(Texture tex) { m_target = tex; }
        public RenderTargetIdentifier(int nameID) { m_target = nameID; }
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { m_target = type; }
    }
    public enum BuiltinRenderTextureType { CameraTarget = 2, CurrentActive = 1, None = 0 }
}
