// Stand-in for Unity's Ray2D (UnityEngine): 2D origin plus a direction that is always normalized.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray2D
    {
        [SerializeField] private Vector2 m_Origin;
        [SerializeField] private Vector2 m_Direction;

        public Ray2D(Vector2 origin, Vector2 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector2 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector2 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector2 GetPoint(float distance) => m_Origin + m_Direction * distance;

        public override string ToString() => string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction);
        public string ToString(string format) => string.Format("Origin: {0}, Dir: {1}", m_Origin.ToString(format), m_Direction.ToString(format));
    }
}
