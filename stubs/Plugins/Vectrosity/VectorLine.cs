// Stand-in for the Vectrosity plugin's VectorLine: keeps the line's points, style and visibility; a renderer, so nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }

    public class VectorLine
    {
        public string name;
        public List<Vector3> points3;
        public List<Vector2> points2;
        public LineType lineType;
        public float lineWidth;
        public Color color = Color.white;
        public bool active = true;

        public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
        {
            this.name = name;
            points3 = points;
            lineWidth = width;
            this.lineType = lineType;
        }
        public VectorLine(string name, List<Vector2> points, float width, LineType lineType)
        {
            this.name = name;
            points2 = points;
            lineWidth = width;
            this.lineType = lineType;
        }

        /// <summary>An empty continuous 3D line one pixel wide.</summary>
        public static VectorLine Create3DLine(string name) { return new VectorLine(name, new List<Vector3>(), 1f, LineType.Continuous); }

        public bool is2D { get { return points2 != null; } }
        public void SetWidth(float width) { lineWidth = width; }
        public void SetColor(Color c) { color = c; }

        /// <summary>How many times the line was drawn; a renderer has nothing else to show headless.</summary>
        public int drawCount { get; private set; }
        public void Draw() { drawCount++; }
        public void Draw3D() { drawCount++; }

        public static void Destroy(ref VectorLine line) { line = null; }
    }
}
