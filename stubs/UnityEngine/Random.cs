// Stand-in for the Unity engine's Random: a seedable generator with Unity's Range rules (int max exclusive, float max inclusive).
using System;

namespace UnityEngine
{
    public partial class Random
    {
        [Serializable]
        public partial struct State { internal int s0; internal int calls; }

        static System.Random s_rng = new System.Random();
        static int s_seed;
        static int s_calls;

        public static void InitState(int seed) { s_seed = seed; s_rng = new System.Random(seed); s_calls = 0; }
        [Obsolete] public static int seed { get { return s_seed; } set { InitState(value); } }
        public static State state
        {
            get { return new State { s0 = s_seed, calls = s_calls }; }
            set { InitState(value.s0); for (int i = 0; i < value.calls; i++) Next(); }
        }
        static double Next() { s_calls++; return s_rng.NextDouble(); }

        public static float value { get { return (float)Next(); } }
        public static float Range(float min, float max) { return min + (float)Next() * (max - min); }
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)Math.Floor(Next() * ((long)max - min));
        }
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 onUnitSphere
        {
            get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
        public static Quaternion rotationUniform { get { return rotation; } }
        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            var c = Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax), true);
            c.a = Range(alphaMin, alphaMax);
            return c;
        }
    }
}
