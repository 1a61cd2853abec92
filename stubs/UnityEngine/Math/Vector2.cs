// Stand-in of the engine's Vector2, written from its callers and the engine's documented behaviour.
using System;
using System.Globalization;

namespace UnityEngine {
    /// <summary>
    /// Two-float vector that converts implicitly to and from Vector3.
    /// </summary>
    [Serializable]
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public override string ToString() => ToString("F1");
        public string ToString(string format) =>
            "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ")";
    }
}
