// Stand-in for the Unity player: starts the program as the engine would (the boot object with the project's start component) and runs frames; reads commands on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public static partial class Program
    {
        const string ServerUrlKey = "ApplicationServerURL";
        const string ServerUrlEnv = "GAME_SERVER_URL";
        static bool s_quit;
        static bool s_pace;

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            int startFrames = 60;
            string server = Environment.GetEnvironmentVariable(ServerUrlEnv);
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server": if (i + 1 < args.Length) server = args[++i]; break;
                    case "--frames": if (i + 1 < args.Length) int.TryParse(args[++i], out startFrames); break;
                    case "--data": if (i + 1 < args.Length) { Application.DataRoot = System.IO.Path.GetFullPath(args[++i]); PlayerPrefs.Reload(); } break;
                    case "--resources": if (i + 1 < args.Length) Resources.ResourcesRoot = System.IO.Path.GetFullPath(args[++i]); break;
                    case "--pace": s_pace = true; break;
                    default: Console.Error.WriteLine("unknown argument: " + args[i]); break;
                }
            }
            if (Resources.ResourcesRoot == null && System.IO.Directory.Exists("src/Resources"))
            {
                // The game's Resources folder is built into the player: run from the repository root, it is src/Resources.
                Resources.ResourcesRoot = System.IO.Path.GetFullPath("src/Resources");
            }
            if (!string.IsNullOrEmpty(server))
            {
                Environment.SetEnvironmentVariable(ServerUrlEnv, server);
                PlayerPrefs.SetString(ServerUrlKey, server);
                PlayerPrefs.Save();
            }
            Application.QuitRequested += code => s_quit = true;

            Boot();
            PlayerLoopRunner.Step();
            PlayerLoopRunner.Broadcast("OnApplicationFocus", true);
            RunFrames(startFrames - 1);

            string line;
            while (!s_quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                try { Execute(line); }
                catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
                Console.Out.Flush();
            }
            if (!Application.isQuitting) Application.Quit();
            // As Unity's end: the scene's objects are destroyed (OnDisable, OnDestroy; what lies under each root before the roots,
            // whose managers the screens under them call) before the saved settings are written.
            foreach (var t in Roots().SelectMany(r => r.Cast<Transform>()).ToList()) Object.DestroyImmediate(t.gameObject);
            PlayerLoopRunner.Reset();
            PlayerPrefs.Save();
            return 0;
        }

        static Assembly GameAssembly()
        {
            try { return Assembly.Load("Game"); } catch (Exception) { return null; }
        }

        // As Unity: [RuntimeInitializeOnLoadMethod] before and after the first scene, the boot object between.
        static void Boot()
        {
            var game = GameAssembly();
            // The built player's prefabs that carry a component of the program which no caller asks for: the
            // realtime battle managers (TurnBase/) carry their agents.
            Resources.PlaceholderFactory = (path, type) =>
            {
                var part = type != typeof(GameObject) ? null : path.EndsWith("/_TurnBaseManager") ? "RealTimeNetworkBattleAgent"
                    : path.EndsWith("/_AINetworkBaseManager") ? "RealTimeAINetworkBattleAgent" : null;
                var t = part == null ? null : game?.GetType(part);
                return t == null ? null : ((Component)Resources.Load(path, t)).gameObject;
            };
            RunInitializers(game, true);
            var bootType = game?.GetType("Cute.BootSystem") ?? game?.GetTypes().FirstOrDefault(t => t.Name == "BootSystem" && typeof(MonoBehaviour).IsAssignableFrom(t));
            var go = new GameObject("BootSystem");
            Object.DontDestroyOnLoad(go);
            if (bootType != null && typeof(Component).IsAssignableFrom(bootType) && !bootType.IsAbstract)
            {
                go.AddComponent(bootType);
                Console.WriteLine("player: started " + bootType.FullName);
            }
            else Console.WriteLine("player: no BootSystem component found in the Game assembly; running the loop without it");
            RunInitializers(game, false);
        }

        static void RunInitializers(Assembly game, bool beforeScene)
        {
            if (game == null) return;
            Type[] types;
            try { types = game.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types)
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a == null || m.GetParameters().Length != 0) continue;
                    bool before = a.loadType != RuntimeInitializeLoadType.AfterSceneLoad;
                    if (before != beforeScene) continue;
                    try { m.Invoke(null, null); } catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
                }
        }

        static void RunFrames(int n)
        {
            for (int i = 0; i < n && !s_quit; i++)
            {
                PlayerLoopRunner.Step();
                Input.ClearFrame();
                if (s_pace) System.Threading.Thread.Sleep((int)(PlayerLoopRunner.FrameTime * 1000));
            }
        }

        static void Execute(string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "frames":
                    RunFrames(int.TryParse(rest, out var n) ? n : 1);
                    Console.WriteLine("ok frame " + Time.frameCount);
                    break;
                case "tree":
                    PrintTree();
                    break;
                case "click":
                    {
                        var go = FindPath(rest);
                        if (go == null) { Console.WriteLine("not found: " + rest); break; }
                        // NGUI's raycast passes over a disabled button (its collider off): nothing on it hears the click.
                        if (go.GetComponent<UIButton>() is UIButton b && !b.isEnabled) { Console.WriteLine("disabled: " + PathOf(go.transform)); break; }
                        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                        Console.WriteLine("clicked " + PathOf(go.transform));
                        break;
                    }
                case "press":
                    {
                        // A touch held and let go, as NGUI sends it (OnPress true, then false), for the listeners of presses.
                        var go = FindPath(rest);
                        if (go == null) { Console.WriteLine("not found: " + rest); break; }
                        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                        Console.WriteLine("pressed " + PathOf(go.transform));
                        break;
                    }
                case "input":
                    {
                        // The path has no spaces: the text is everything after it.
                        int pathEnd = rest.IndexOf(' ');
                        string path = pathEnd < 0 ? rest : rest.Substring(0, pathEnd);
                        string text = pathEnd < 0 ? "" : rest.Substring(pathEnd + 1);
                        var go = FindPath(path);
                        if (go == null) { Console.WriteLine("not found: " + path); break; }
                        Component input = null;
                        foreach (var c in go.GetComponents<Component>())
                        {
                            var p = c.GetType().GetProperty("value", BindingFlags.Instance | BindingFlags.Public, null, typeof(string), Type.EmptyTypes, null);
                            if (p == null || !p.CanWrite) continue;
                            p.SetValue(c, text);
                            input = c;
                            break;
                        }
                        if (input == null) { Console.WriteLine("no text input on " + path); break; }
                        // As Enter would: the input's own Submit (NGUI's UIInput), then the OnSubmit message for listeners.
                        input.GetType().GetMethod("Submit", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null)?.Invoke(input, null);
                        go.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
                        Console.WriteLine("typed into " + PathOf(go.transform));
                        break;
                    }
                case "drag":
                    Drag(rest);
                    break;
                case "quit":
                case "exit":
                    s_quit = true;
                    break;
                default:
                    Console.WriteLine("commands: frames N | tree | click PATH[#N] | press PATH | drag PATH [TO_PATH | DX DY] | input PATH TEXT | quit");
                    break;
            }
        }

        static IEnumerable<Transform> Roots()
        {
            return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        }

        static string PathOf(Transform t)
        {
            var parts = new List<string>();
            for (; t != null; t = t.parent) parts.Add(t.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        // An exact path from a root first, else the first active object whose path ends with the one given;
        // PATH#N: the Nth of those in tree order (siblings of one name, as NGUITools.AddChild names its copies).
        static GameObject FindPath(string path)
        {
            path = path.Trim().Trim('/');
            int h = path.LastIndexOf('#'), nth;
            if (h > 0 && int.TryParse(path.Substring(h + 1), out nth))
                return Roots().SelectMany(InTreeOrder).Where(t => PathOf(t).EndsWith("/" + path.Substring(0, h).Trim())).Skip(nth - 1).FirstOrDefault()?.gameObject;
            if (path.Length == 0) return null;
            var all = Object.FindObjectsOfType<Transform>();
            foreach (var t in all) if (PathOf(t) == path) return t.gameObject;
            foreach (var t in all) if (PathOf(t).EndsWith("/" + path)) return t.gameObject;
            return null;
        }

        static IEnumerable<Transform> InTreeOrder(Transform t)
        {
            return t.gameObject.activeInHierarchy ? new[] { t }.Concat(t.Cast<Transform>().SelectMany(InTreeOrder)) : Enumerable.Empty<Transform>();
        }

        static void PrintTree()
        {
            var sb = new StringBuilder();
            foreach (var r in Roots()) PrintNode(r, 0, sb);
            Console.Write(sb.ToString());
        }

        static void PrintNode(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            // A widget NGUI draws at alpha 0 (its own, or its panel's) is not seen.
            var rect = t.GetComponent<UIRect>();
            if (rect != null && (rect.alpha < 0.001f || (rect is UIWidget w && w.panel != null && w.panel.alpha < 0.001f))) sb.Append(" (alpha 0)");
            // NGUI draws no widget switched off (its component disabled, as a hidden hand card's name label).
            if (rect is UIWidget widget && !widget.enabled) sb.Append(" (off)");
            if (t.GetComponent<UIButton>() is UIButton button && !button.isEnabled) sb.Append(" (disabled)");
            foreach (var c in t.GetComponents<Component>())
            {
                var text = TextOf(c);
                if (text != null) sb.Append("  [").Append(c.GetType().Name).Append(": \"").Append(text.Replace("\n", "\\n")).Append("\"]");
            }
            sb.Append('\n');
            foreach (Transform ch in t) PrintNode(ch, depth + 1, sb);
        }

        // Any component with a readable string "text" property (e.g. NGUI's UILabel), found by reflection.
        static string TextOf(Component c)
        {
            if (c == null) return null;
            var p = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public, null, typeof(string), Type.EmptyTypes, null);
            if (p == null || !p.CanRead) return null;
            try { return p.GetValue(c) as string; } catch (Exception) { return null; }
        }
    }
}
