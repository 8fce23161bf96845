/*
 * Renders a camera into a temporary render texture of the requested size once the frame has
 * finished drawing, then reads the pixels back into a Texture2D. It encodes the result with the
 * caller's function and writes it to SavePath, creating the folder first. The camera's target
 * texture and the global active render texture are swapped for the capture and restored
 * afterwards, and both temporary textures are destroyed, whether or not the write worked. The
 * outcome reaches the caller only through the callback.
 */
using System.Collections;
using System.IO;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote
{
    public class CameraCapture
    {
        /// <summary>
        /// Where and how one capture is saved; EncodeFunc turns the read-back texture into the
        /// bytes written to the file.
        /// </summary>
        public class CaptureImageParameter
        {
            public string SavePath { get; }
            public int Width { get; }
            public int Height { get; }
            public TextureFormat Format { get; }
            public System.Func<Texture2D, byte[]> EncodeFunc { get; }

            public CaptureImageParameter(string savePath, int width, int height, TextureFormat format, System.Func<Texture2D, byte[]> encodeFunc)
            {
                SavePath = savePath;
                Width = width;
                Height = height;
                Format = format;
                EncodeFunc = encodeFunc;
            }
        }

        public static IEnumerator CaptureCoroutine(Camera camera, CaptureImageParameter imageParam, System.Action<bool> finishCallback)
        {
            // 描画終了を待ってからキャプチャするため
            yield return new WaitForEndOfFrame();

            RenderTexture cameraRenderTexture = camera.targetTexture;
            RenderTexture activeRenderTexture = RenderTexture.active;
            // A depth value of 0 gives this render texture no depth buffer.
            RenderTexture descRenderTexture = new RenderTexture(imageParam.Width, imageParam.Height, 0);
            camera.targetTexture = descRenderTexture;
            camera.Render();
            RenderTexture.active = descRenderTexture;

            Texture2D screenShotTexture = new Texture2D(imageParam.Width, imageParam.Height, imageParam.Format, false);
            screenShotTexture.hideFlags = HideFlags.HideAndDontSave;
            // ReadPixels copies from RenderTexture.active, so it must come after the assignment
            // above, which makes the temporary texture active.
            screenShotTexture.ReadPixels(new Rect(0, 0, imageParam.Width, imageParam.Height), 0, 0);
            screenShotTexture.Apply();

            var success = false;
            try
            {
                CreateDirectory(imageParam.SavePath);
                File.WriteAllBytes(imageParam.SavePath, imageParam.EncodeFunc(screenShotTexture));
                success = true;
            }
            catch
            {
                // Any exception from creating the folder, encoding or writing ends up here; the
                // cleanup below still runs and the callback gets false.
                success = false;
            }

            // The previous active texture and camera target are put back before destroying the
            // temporary one, so nothing keeps referring to a destroyed texture.
            RenderTexture.active = activeRenderTexture;
            camera.targetTexture = cameraRenderTexture;
            Object.Destroy(screenShotTexture);
            Object.Destroy(descRenderTexture);
            finishCallback.Call(success);
        }

        private static void CreateDirectory(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }
}
