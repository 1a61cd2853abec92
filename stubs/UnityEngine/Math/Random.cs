// Stand-in of the engine's Random, written from its callers and the engine's documented behaviour.
namespace UnityEngine {
    public static class Random {
        static System.Random rng = new System.Random();

        // 0..1, both ends included.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) {
            if (min == max) {
                return min;
            }
            return min < max ? rng.Next(min, max) : max + 1 + rng.Next(min - max);
        }
    }
}
