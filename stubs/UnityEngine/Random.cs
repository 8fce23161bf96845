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

        /// <summary>
        /// A seed gives System.Random's sequence here, not the numbers Unity's Xorshift generator
        /// yields for the same seed.
        /// </summary>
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
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
