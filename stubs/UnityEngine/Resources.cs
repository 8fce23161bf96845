// Stand-in for the Unity engine's Resources, AssetBundle and their requests: blank placeholders (an empty GameObject prefab, a blank texture, a TextAsset read from playerdata/Resources when the file exists).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        internal ResourceRequest(Object asset) : base(() => true) { m_asset = asset; }
        public Object asset { get { return m_asset; } }
    }

    public partial class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

        /// <summary>Optional hook: makes the placeholder for a path and type (return null for the default blank one).</summary>
        public static Func<string, Type, Object> PlaceholderFactory { get; set; }
        /// <summary>The folder of the game's own resources (the player sets it to src/Resources); null for playerdata/Resources.</summary>
        public static string ResourcesRoot { get; set; }
        /// <summary>The folder where text assets are looked up: ResourcesRoot, else playerdata/Resources.</summary>
        public static string DataFolder { get { return ResourcesRoot ?? Path.Combine(Application.DataRoot, "Resources"); } }

        static string FindFile(string path)
        {
            var basePath = Path.Combine(DataFolder, path);
            if (File.Exists(basePath)) return basePath;
            foreach (var e in s_textExtensions) if (File.Exists(basePath + e)) return basePath + e;
            return null;
        }

        // Without a type: a data file found gives a TextAsset, a path that names text or data gives an empty TextAsset, anything else a blank prefab.
        static Type GuessType(string path)
        {
            if (FindFile(path) != null) return typeof(TextAsset);
            // Interface prefabs (UI/..., Prefab/...) are objects even when named after a text (DialogSubText).
            if (path.StartsWith("UI/") || path.StartsWith("Prefab/")) return typeof(GameObject);
            string p = path.ToLowerInvariant();
            foreach (var w in new[] { "csv", "json", "text", "txt", "master", "table", "xml", "bytes" })
                if (p.Contains(w)) return typeof(TextAsset);
            return typeof(GameObject);
        }

        internal static Object Placeholder(string path, Type type)
        {
            if (path == null) return null;
            if (type == null || type == typeof(Object)) type = GuessType(path);
            lock (s_cache)
            {
                if (s_cache.TryGetValue((path, type), out var cached) && cached) return cached;
                var o = PlaceholderFactory?.Invoke(path, type) ?? MakePlaceholder(path, type);
                if (o != null) s_cache[(path, type)] = o;
                return o;
            }
        }

        static Object MakePlaceholder(string path, Type type)
        {
            string name = Path.GetFileName(path.TrimEnd('/'));
            if (type == typeof(GameObject)) { var blank = GameObject.CreateAsset(name); blank.m_blank = true; return blank; }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = GameObject.CreateAsset(name);
                go.m_blank = true;
                return go.AddComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                var f = FindFile(path);
                return new TextAsset(f != null ? File.ReadAllBytes(f) : new byte[0]) { name = name };
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite)) { var t = new Texture2D(2, 2) { name = name }; var s = Sprite.Create(t, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
            if (type == typeof(Material)) return new Material(Shader.Find("Default")) { name = name };
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 0, 1, 44100, false);
            if (type == typeof(Font)) return new Font(name);
            if (type == typeof(Mesh)) return new Mesh { name = name };
            if (type == typeof(RenderTexture)) return new RenderTexture(2, 2, 0) { name = name };
            if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) { var o = (Object)Activator.CreateInstance(type); o.name = name; return o; }
            return null;
        }

        public static Object Load(string path) { return Placeholder(path, null); }
        public static Object Load(string path, Type systemTypeInstance) { return Placeholder(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return Placeholder(path, typeof(T)) as T; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(() => true); }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) : base(() => true) { assetBundle = bundle; }
        public AssetBundle assetBundle { get; private set; }
    }
    public partial class AssetBundleRequest : ResourceRequest
    {
        internal AssetBundleRequest(Object asset, Object[] all) : base(asset) { allAssets = all; }
        public Object[] allAssets { get; private set; }
    }

    // A bundle that holds nothing real: its assets are blank placeholders keyed by bundle and asset name.
    public partial class AssetBundle : Object
    {
    }

    [Serializable]
    public partial struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong m_u0, m_u1;
        public Hash128(ulong u64_0, ulong u64_1) { m_u0 = u64_0; m_u1 = u64_1; }
        public override string ToString() { return m_u0.ToString("x16") + m_u1.ToString("x16"); }
        public bool Equals(Hash128 o) { return m_u0 == o.m_u0 && m_u1 == o.m_u1; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return m_u0.GetHashCode() ^ m_u1.GetHashCode(); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    // Keeps no cache: every bundle counts as not cached.
    public sealed partial class Caching
    {
        public static bool ready { get { return true; } }
        public static bool ClearCache() { return true; }
    }
}
