// Stand-in for the Unity engine's PlayerPrefs: keys kept in memory and saved to a file under Application.DataRoot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public partial class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static readonly object s_lock = new object();

        static string FilePath { get { Directory.CreateDirectory(Application.DataRoot); return Path.Combine(Application.DataRoot, "playerprefs.txt"); } }

        // Each line: kind (i, f or s), a tab, the key in Base64, a tab, the value (strings in Base64).
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Encoding.UTF8.GetString(Convert.FromBase64String(p[1]));
                        if (p[0] == "i") s_values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                        else if (p[0] == "f") s_values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                        else s_values[key] = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
                    }
                return s_values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (s_lock) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }
        static void Set(string key, object value) { lock (s_lock) Values[key] = value; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_lock) Values.Remove(key); }
        public static void DeleteAll() { lock (s_lock) Values.Clear(); }
        /// <summary>
        /// Values reach the file only when this method is called. Unity also writes PlayerPrefs to
        /// disk by itself when the application quits, and nothing in this stub does that.
        /// </summary>
        public static void Save()
        {
            lock (s_lock)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string k = Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Key));
                    if (kv.Value is int i) sb.Append("i\t").Append(k).Append('\t').Append(i.ToString(CultureInfo.InvariantCulture));
                    else if (kv.Value is float f) sb.Append("f\t").Append(k).Append('\t').Append(f.ToString("R", CultureInfo.InvariantCulture));
                    else sb.Append("s\t").Append(k).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes((string)kv.Value)));
                    sb.Append('\n');
                }
                File.WriteAllText(FilePath, sb.ToString());
            }
        }
        /// <summary>Forgets the in-memory values so the next access reads the file again (e.g. after DataRoot changes).</summary>
        public static void Reload() { lock (s_lock) s_values = null; }
    }
}
