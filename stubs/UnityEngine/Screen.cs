// Stand-in for the Unity engine's Screen, Input, SystemInfo, QualitySettings and related settings: fixed sizes, nothing pressed unless the player sets it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public sealed partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public sealed partial class Screen
    {
        // The window's size is kept with the saved settings (PlayerPrefs, under the data folder), as a standalone player keeps it between runs.
        const string WidthKey = "Screenmanager Resolution Width", HeightKey = "Screenmanager Resolution Height";
        public static int width { get { return PlayerPrefs.GetInt(WidthKey, Display.main.systemWidth); } }
        public static int height { get { return PlayerPrefs.GetInt(HeightKey, Display.main.systemHeight); } }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        public static void SetResolution(int width, int height, bool fullscreen) { PlayerPrefs.SetInt(WidthKey, width); PlayerPrefs.SetInt(HeightKey, height); fullScreen = fullscreen; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, LeftCommand = 310, RightCommand = 309,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    // Input reads what the player (or a test) sets through the Set* members; otherwise nothing is pressed.
    public partial class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly bool[] s_mouse = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; set; } = "";

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_mouseUp[button]; }
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !s_mouse[button]) s_mouseDown[button] = true;
            if (!pressed && s_mouse[button]) s_mouseUp[button] = true;
            s_mouse[button] = pressed;
        }
        /// <summary>Ends the one-frame Down/Up states (the player calls it after each frame).</summary>
        public static void ClearFrame()
        {
            s_down.Clear(); s_up.Clear();
            for (int i = 0; i < 3; i++) { s_mouseDown[i] = false; s_mouseUp[i] = false; }
            mouseScrollDelta = Vector2.zero;
            inputString = "";
        }
    }

    public sealed partial class SystemInfo
    {
        /// <summary>
        /// Settable here and a fixed text by default in this stub, unlike Unity, where it is
        /// read-only and comes from the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = "player-stand-in-device";
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// This and the graphics memory size below are fixed in this stub, where Unity reports the
        /// machine's own amounts in megabytes.
        /// </summary>
        public static int systemMemorySize { get { return 8192; } }
        public static int graphicsMemorySize { get { return 1024; } }
        /// <summary>
        /// Fixed texts in this stub, where Unity gives the graphics device's own name and version.
        /// </summary>
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "Null"; } }
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }
        public static float batteryLevel { get { return -1f; } }
        /// <summary>
        /// Any format but None counts as supported here, whatever the usage, where Unity asks the
        /// graphics device.
        /// </summary>
        public static bool IsFormatSupported(UnityEngine.Experimental.Rendering.GraphicsFormat format, UnityEngine.Experimental.Rendering.FormatUsage usage) { return format != UnityEngine.Experimental.Rendering.GraphicsFormat.None; }
    }
    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    public sealed partial class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
