// Stand-in for the Unity engine's ScreenCapture: nothing is drawn, so a capture writes the blank texture's encoding (Texture2D.EncodeToPNG) where Unity would put the file (persistentDataPath on mobile, else the working directory).
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.isMobilePlatform ? Application.persistentDataPath : Directory.GetCurrentDirectory(), filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }
}
