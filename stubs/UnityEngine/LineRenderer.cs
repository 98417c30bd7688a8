// Stand-in for Unity's engine (UnityEngine.LineRenderer): keeps the line's points for the host to read; nothing is drawn.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[2];

        public Vector3[] Points { get { return (Vector3[])points.Clone(); } }

        public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }
}
