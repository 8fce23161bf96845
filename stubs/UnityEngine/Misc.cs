// Stand-in for smaller parts of the Unity engine: LayerMask, Gizmos, GL, Graphics, Display, WebCamTexture, Handheld, JsonUtility, Experimental.Rendering formats, SocialPlatforms and the Sign in with Apple component; values kept, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        static readonly string[] s_names = new string[32];
        static LayerMask()
        {
            s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast"; s_names[4] = "Water"; s_names[5] = "UI";
        }
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }
        // Layers that the project names get the free slots from 8 up, in the order they are first asked for.
        public static int NameToLayer(string layerName)
        {
            lock (s_names)
            {
                for (int i = 0; i < 32; i++) if (s_names[i] == layerName) return i;
                if (string.IsNullOrEmpty(layerName)) return -1;
                for (int i = 8; i < 32; i++) if (s_names[i] == null) { s_names[i] = layerName; return i; }
                return -1;
            }
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public sealed partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public sealed partial class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
        public static bool invertCulling { get; set; }
        public static bool sRGBWrite { get; set; }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadPixelMatrix() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void Flush() { }
        public static void Viewport(Rect pixelRect) { }
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
    }

    public partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void CopyTexture(Texture src, Texture dst) { }
        public static RenderBuffer activeColorBuffer { get { return default; } }
        public static RenderBuffer activeDepthBuffer { get { return default; } }
    }
    public partial struct RenderBuffer { }

    public partial class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main { get { return displays[0]; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
        public bool active { get; private set; } = true;
        public void Activate() { active = true; }
        public void Activate(int width, int height, int refreshRate) { active = true; }
        public void SetRenderingResolution(int w, int h) { }
    }

    public partial struct WebCamDevice { public string name { get; set; } public bool isFrontFacing { get; set; } }
    public sealed partial class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }
        public WebCamTexture() { }
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; }
        public WebCamTexture(int requestedWidth, int requestedHeight) { this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) { this.deviceName = deviceName; this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : this(deviceName, requestedWidth, requestedHeight) { this.requestedFPS = requestedFPS; }
        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public float requestedFPS { get; set; }
        public bool isPlaying { get; private set; }
        public bool didUpdateThisFrame { get { return false; } }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public void Play() { isPlaying = devices.Length > 0; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public Color32[] GetPixels32() { return new Color32[width * height]; }
        public Color32[] GetPixels32(Color32[] colors) { return colors ?? GetPixels32(); }
        public Color[] GetPixels() { return new Color[width * height]; }
    }

    public partial class Handheld
    {
        public static void Vibrate() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static bool PlayFullScreenMovie(string path) { return false; }
    }

    public static partial class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : LitJson.JsonMapper.ToJson(obj); }
        public static T FromJson<T>(string json) { return LitJson.JsonMapper.ToObject<T>(json); }
        public static object FromJson(string json, Type type) { return LitJson.JsonMapper.ToObject(json, type); }
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8A8_SRGB = 8, R8G8B8A8_UNorm = 4, B8G8R8A8_SRGB = 56, B8G8R8A8_UNorm = 52, R16G16B16A16_SFloat = 48, R32G32B32A32_SFloat = 52 + 100, R8_UNorm = 1, D24_UNorm_S8_UInt = 92 }
    [Flags] public enum FormatUsage { Sample = 0, Linear = 1, Render = 3, Blend = 4, GetPixels = 7, SetPixels = 8, ReadPixels = 10 }
    public partial class GraphicsFormatUtility
    {
        public static GraphicsFormat GetGraphicsFormat(RenderTextureFormat format, bool isSRGB) { return format == RenderTextureFormat.ARGBHalf ? GraphicsFormat.R16G16B16A16_SFloat : format == RenderTextureFormat.ARGBFloat ? GraphicsFormat.R32G32B32A32_SFloat : isSRGB ? GraphicsFormat.R8G8B8A8_SRGB : GraphicsFormat.R8G8B8A8_UNorm; }
        public static GraphicsFormat GetGraphicsFormat(RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetGraphicsFormat(format, readWrite == RenderTextureReadWrite.sRGB); }
        public static GraphicsFormat GetGraphicsFormat(TextureFormat format, bool isSRGB) { return isSRGB ? GraphicsFormat.R8G8B8A8_SRGB : GraphicsFormat.R8G8B8A8_UNorm; }
        public static bool IsSRGBFormat(GraphicsFormat format) { return format == GraphicsFormat.R8G8B8A8_SRGB || format == GraphicsFormat.B8G8R8A8_SRGB; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public partial interface ILocalUser { bool authenticated { get; } string userName { get; } string id { get; } void Authenticate(Action<bool> callback); }
}

namespace UnityEngine.SignInWithApple
{
    // No Apple account here: a login or credential check answers with an error.
    public partial class SignInWithApple : MonoBehaviour
    {
        public partial struct CallbackArgs
        {
            public int credentialState;
            public UserInfo userInfo;
            public string error;
        }
        public partial struct UserInfo
        {
            public string userId, email, displayName, idToken, error;
            public int userDetectionStatus;
        }
        public delegate void Callback(CallbackArgs args);
        public string clientId = "";
        public void Login(Callback callback) { callback?.Invoke(new CallbackArgs { error = "Sign in with Apple is not available on this platform." }); }
        public void GetCredentialState(string userID, Callback callback) { callback?.Invoke(new CallbackArgs { error = "Sign in with Apple is not available on this platform." }); }
    }
}
