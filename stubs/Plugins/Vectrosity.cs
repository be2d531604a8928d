// Stand-in of the Vectrosity plug-in: a VectorLine holds its name, points, width, type, colour and whether it
// is active; MakeCircle fills its points. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }

    public class VectorLine
    {
        static Camera _camera3D;

        internal string name;
        public List<Vector3> points3;
        internal float lineWidth;
        internal LineType lineType;
        public bool active = true;
        internal List<Color32> colors = new List<Color32>();
        internal int drawnPoints;

        public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
        {
            this.name = name;
            points3 = points;
            lineWidth = width;
            this.lineType = lineType;
        }

        public static Camera SetCamera3D(Camera camera) => _camera3D = camera;

        public static void Destroy(ref VectorLine line) => line = null;

        public void Draw3D() => drawnPoints = points3.Count;

        public void Draw3DAuto() => Draw3D();

        // A circle in the camera's view plane, one segment pair per point.
        public void MakeCircle(Vector3 origin, float radius)
        {
            int segments = lineType == LineType.Continuous ? points3.Count - 1 : points3.Count / 2;
            for (int i = 0; i < points3.Count; i++)
            {
                int k = lineType == LineType.Continuous ? i : (i + 1) / 2;
                float a = 2f * Mathf.PI * k / Mathf.Abs(segments);
                points3[i] = origin + new Vector3(radius * Mathf.Cos(a), radius * Mathf.Sin(a), 0f);
            }
        }

        public void SetColor(Color32 color)
        {
            colors.Clear();
            colors.Add(color);
        }

        public void SetColors(List<Color32> lineColors) => colors = new List<Color32>(lineColors);
    }
}
