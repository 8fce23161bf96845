// Stand-in for the Unity engine's SceneManagement: loading a scene records its name, unloads the objects not kept with DontDestroyOnLoad (single mode) and fires sceneLoaded; UnloadSceneAsync unloads an added scene; a loaded scene holds no objects but an added scene's blank root.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }

    public partial struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode { get; set; }
        public LocalPhysicsMode localPhysicsMode { get; set; }
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
    }

    public partial struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public string name { get { return SceneManager.NameOf(m_Handle); } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool isLoaded { get { return SceneManager.IsLoaded(m_Handle); } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_all.Where(g => !g.m_destroyed && g.transform.parent == null && g.m_scene.m_Handle == h && !g.m_dontDestroyOnLoad).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public bool Equals(Scene other) { return other.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public partial class SceneManager
    {
        static readonly List<(int handle, string name)> s_loaded = new List<(int, string)> { (1, "Boot") };
        static int s_active = 1, s_next = 2;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int handle) { foreach (var s in s_loaded) if (s.handle == handle) return s.name; return ""; }
        internal static bool IsLoaded(int handle) { return s_loaded.Any(s => s.handle == handle); }
        public static Scene GetActiveScene() { return new Scene(s_active); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // As in Unity, a load asked for during a frame happens at the end of that frame.
            if (PlayerLoopRunner.InFrame) PlayerLoopRunner.AtEndOfFrame(() => DoLoad(sceneName, mode));
            else DoLoad(sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = null;
            op = new AsyncOperation(() => op.allowSceneActivation);
            op.m_onComplete = () => DoLoad(sceneName, mode);
            return op;
        }

        // An added scene is unloaded by name (the first loaded of that name) as the operation completes.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation(() => true);
            op.m_onComplete = () => { foreach (var s in s_loaded.Where(l => l.name == sceneName).Take(1).ToList()) Unload(new Scene(s.handle)); };
            return op;
        }

        static void Unload(Scene scene)
        {
            if (!scene.isLoaded) return;
            foreach (var g in scene.GetRootGameObjects()) g.DestroyNow();
            s_loaded.RemoveAll(s => s.handle == scene.m_Handle);
            sceneUnloaded?.Invoke(scene);
            if (s_active == scene.m_Handle && s_loaded.Count > 0) s_active = s_loaded[0].handle;
        }

        static void DoLoad(string sceneName, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_loaded.ToArray()) Unload(new Scene(s.handle));
            int h = s_next++;
            s_loaded.Add((h, sceneName));
            var scene = new Scene(h);
            // A scene added to others holds its root, named after the scene (GameMgr, a battle field bf_NNNN), as a blank placeholder.
            if (mode == LoadSceneMode.Additive) new GameObject(sceneName) { m_blank = true, m_scene = scene };
            if (mode == LoadSceneMode.Single)
            {
                s_active = h;
                foreach (var g in GameObject.s_all.ToArray()) if (g.m_dontDestroyOnLoad) g.m_scene = scene;
                Time.LevelLoaded();
            }
            sceneLoaded?.Invoke(scene, mode);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
        }
    }
}
