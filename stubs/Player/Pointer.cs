// Stand-in for the Unity player: the pointer as a finger or the mouse moves it on the screen (Input's mouse button and position), for `drag`.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        // A finger on an object: down at its point on the screen, held while it moves to the other object's
        // point (TO_PATH) or by DX DY screen pixels (if either is given), then up, with frames between as a
        // touch takes them. `drag PATH` alone is a tap.
        static void Drag(string rest)
        {
            var args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var from = args.Length > 0 ? FindPath(args[0]) : null;
            if (from == null) { Console.WriteLine("not found: " + rest); return; }
            float dx = 0f, dy = 0f;
            bool isOffset = args.Length == 3 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                && float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy);
            var to = args.Length == 2 ? FindPath(args[1]) : null;
            if (args.Length == 2 && to == null) { Console.WriteLine("not found: " + args[1]); return; }
            var camera = CameraSeeing(from);
            if (camera == null) { Console.WriteLine("not in front of a camera: " + PathOf(from.transform)); return; }
            var start = camera.WorldToScreenPoint(from.transform.position);
            bool moves = to != null || isOffset;
            var end = to != null ? camera.WorldToScreenPoint(to.transform.position) : start + new Vector3(dx, dy, 0f);
            // A mouse's cursor goes there first, its button up, over the frames it takes (the program sees it move).
            var cursor = Input.mousePosition;
            for (int i = 1; i <= 3 && cursor != start; i++)
            {
                Input.mousePosition = Vector3.Lerp(cursor, start, i / 3f);
                RunFrames(1);
            }
            Input.mousePosition = start;
            Input.SetMouseButton(0, true);
            // NGUI's touch on the object (its raycast's hit) goes with the pointer: press, drag and release.
            UICamera.ProcessTouch(from, camera, start, true, false);
            RunFrames(moves ? 3 : 2);
            if (moves)
            {
                const int steps = 5;
                for (int i = 1; i <= steps; i++)
                {
                    Input.mousePosition = Vector3.Lerp(start, end, i / (float)steps);
                    UICamera.ProcessTouch(from, camera, Input.mousePosition, false, false);
                    RunFrames(1);
                }
                // Held there a moment: a drag is never taken for a tap.
                RunFrames(3);
            }
            Input.SetMouseButton(0, false);
            UICamera.ProcessTouch(from, camera, end, false, true);
            RunFrames(1);
            Console.WriteLine("dragged " + PathOf(from.transform) + " from (" + start.x + ", " + start.y + ")"
                + (to != null ? " to " + PathOf(to.transform) : "") + (moves ? " to (" + end.x + ", " + end.y + ")" : ""));
        }

        // The camera that draws the object on the screen (not into a texture): its layer in the camera's
        // culling mask, between its clip planes; of those, one that has it within its view, then one that sees
        // the whole of its NGUI root, then the one nearest it in the hierarchy (a scene puts a camera beside
        // what it draws: the layers here are all the default one) and not under another camera, then the one drawn last (as Unity's depth orders them).
        static Camera CameraSeeing(GameObject go)
        {
            Func<Camera, Vector3> at = c => c.WorldToViewportPoint(go.transform.position);
            Func<Camera, int> shared = c =>
            {
                int n = 0;
                for (var t = c.transform.parent; t != null; t = t.parent) if (go.transform.IsChildOf(t)) n++;
                return n;
            };
            return Camera.allCameras
                .Where(c => c.targetTexture == null && (c.cullingMask & (1 << go.layer)) != 0 && at(c).z > c.nearClipPlane && at(c).z < c.farClipPlane)
                .OrderByDescending(c => at(c).x >= 0f && at(c).x <= 1f && at(c).y >= 0f && at(c).y <= 1f)
                .ThenByDescending(c => SeesItsRoot(c, go))
                .ThenByDescending(shared).ThenBy(c => c.transform.GetComponentsInParent<Camera>().Length).ThenByDescending(c => c.depth).FirstOrDefault();
        }

        // Whether the camera sees the whole screen of the object's NGUI root (its active height, the screen's
        // width to it), as the root's own camera does (NGUI sizes a root to its camera's view): one that sees a
        // corner of it only draws it not (UIManager's orthographic _frontCamera at the engine's default size sees
        // ten units of a layout in pixels). An object under no root: any camera.
        static bool SeesItsRoot(Camera camera, GameObject go)
        {
            var root = go.GetComponentInParent<UIRoot>();
            if (root == null) return true;
            float h = root.activeHeight / 2f, w = h * Screen.width / Screen.height;
            return new[] { new Vector3(-w, -h, 0f), new Vector3(w, h, 0f) }.Select(p => camera.WorldToViewportPoint(root.transform.TransformPoint(p)))
                .All(v => v.x > -0.01f && v.x < 1.01f && v.y > -0.01f && v.y < 1.01f);
        }
    }
}
