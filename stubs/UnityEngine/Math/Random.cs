// Stand-in of the engine's Random, written from its callers and the engine's documented behaviour.
namespace UnityEngine {
    public static class Random {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) {
            if (min == max) {
                return min;
            }
            return min < max ? rng.Next(min, max) : max + 1 + rng.Next(min - max);
        }

        public static Vector3 onUnitSphere {
            get {
                Vector3 v;
                do {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                } while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-6f);
                return v.normalized;
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)System.Math.Pow(value, 1.0 / 3.0);
    }
}
