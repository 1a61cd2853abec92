// Stand-in of the engine's Ray, written from its callers and the engine's documented behaviour.
namespace UnityEngine {
    public struct Ray {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }

        public override string ToString() => "Origin: " + m_Origin + ", Dir: " + m_Direction;
    }
}
