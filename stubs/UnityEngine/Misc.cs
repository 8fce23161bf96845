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
    }

    public partial class Graphics
    {
        /// <summary>
        /// Draws nothing, so dest keeps its pixels. Unity renders source into dest through the
        /// material's pass.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public partial class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main { get { return displays[0]; } }
        // The monitor's own size, fixed: the window (Screen) starts at it, and Screen.SetResolution changes the window only.
        public int systemWidth { get { return 1280; } }
        public int systemHeight { get { return 720; } }
    }

    public partial struct WebCamDevice { public string name { get; set; } }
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
        /// <summary>
        /// No devices are ever listed, so Play leaves isPlaying false. Unity starts capturing from
        /// an attached camera.
        /// </summary>
        public void Play() { isPlaying = devices.Length > 0; }
        public void Stop() { isPlaying = false; }
        public Color32[] GetPixels32() { return new Color32[width * height]; }
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8A8_SRGB = 8, R8G8B8A8_UNorm = 4, B8G8R8A8_SRGB = 56, B8G8R8A8_UNorm = 52, R16G16B16A16_SFloat = 48, R32G32B32A32_SFloat = 52 + 100, R8_UNorm = 1, D24_UNorm_S8_UInt = 92 }
    [Flags] public enum FormatUsage { Sample = 0, Linear = 1, Render = 3, Blend = 4, GetPixels = 7, SetPixels = 8, ReadPixels = 10 }
    public partial class GraphicsFormatUtility
    {
        /// <summary>
        /// Only ARGBHalf and ARGBFloat get formats of their own. Every other RenderTextureFormat
        /// comes back as 8-bit RGBA, while Unity maps each one to its matching format.
        /// </summary>
        public static GraphicsFormat GetGraphicsFormat(RenderTextureFormat format, bool isSRGB) { return format == RenderTextureFormat.ARGBHalf ? GraphicsFormat.R16G16B16A16_SFloat : format == RenderTextureFormat.ARGBFloat ? GraphicsFormat.R32G32B32A32_SFloat : isSRGB ? GraphicsFormat.R8G8B8A8_SRGB : GraphicsFormat.R8G8B8A8_UNorm; }
        public static GraphicsFormat GetGraphicsFormat(RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetGraphicsFormat(format, readWrite == RenderTextureReadWrite.sRGB); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public partial interface ILocalUser { }
}
