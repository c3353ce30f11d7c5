// Stand-in for the maker's geometry library (ZENLARIX.Geometry), which cannot be had: own code
// written from the callers in src/. A triangulated terrain: vertices, faces and their edges.
using System.Collections;
using System.Collections.Generic;

namespace ZENLARIX.Geometry
{
    public class Vertex : Point3D
    {
        public Vertex(Point3D point) : base(point.X, point.Y, point.Z) { }

        public int Id { get; set; }

        public override object Clone()
        {
            return new Vertex(this) { Id = Id };
        }
    }

    /// <summary>A triangle by three vertex indexes.</summary>
    public class Face
    {
        public Face(int a, int b, int c)
        {
            Pt1 = a;
            Pt2 = b;
            Pt3 = c;
        }

        public int Pt1 { get; set; }
        public int Pt2 { get; set; }
        public int Pt3 { get; set; }
    }

    /// <summary>An edge between two vertex indexes.</summary>
    public class LineDict
    {
        public LineDict(int beg, int end)
        {
            BegLine = beg;
            EndLine = end;
        }

        public int BegLine { get; set; }
        public int EndLine { get; set; }
    }

    public class VertexCollection : List<Vertex>
    {
        private bool _sorted;

        internal bool IsSorted
        {
            get { return _sorted; }
        }

        public new void Add(Vertex vertex)
        {
            base.Add(vertex);
            _sorted = false;
        }

        public void SortById()
        {
            Sort((a, b) => a.Id.CompareTo(b.Id));
            _sorted = true;
        }

        /// <summary>Index of the vertex with that Id, or -1.</summary>
        public int GetVertexIndex(int id)
        {
            if (_sorted)
            {
                int lo = 0, hi = Count - 1;
                while (lo <= hi)
                {
                    int mid = (lo + hi) / 2;
                    if (this[mid].Id == id) return mid;
                    if (this[mid].Id < id) lo = mid + 1; else hi = mid - 1;
                }
                return -1;
            }
            return FindIndex(v => v.Id == id);
        }
    }

    public class TerrainModel : IGeometry
    {
        private VertexCollection _vertices = new VertexCollection();
        private List<Face> _faces = new List<Face>();
        /// <summary>Each edge of the faces once, keyed by its two vertex indexes.</summary>
        public Hashtable m_LineHash = new Hashtable();

        public VertexCollection VertexCollection
        {
            get { return _vertices; }
        }

        public IList<Face> FaceCollection
        {
            get { return _faces; }
        }

        public void AddVertex(Vertex vertex)
        {
            _vertices.Add(vertex);
        }

        public void SortVertexCollection()
        {
            _vertices.SortById();
        }

        public void AddFace(Face face)
        {
            _faces.Add(face);
            AddEdge(face.Pt1, face.Pt2);
            AddEdge(face.Pt2, face.Pt3);
            AddEdge(face.Pt3, face.Pt1);
        }

        private void AddEdge(int a, int b)
        {
            long key = ((long)System.Math.Min(a, b) << 32) | (uint)System.Math.Max(a, b);
            if (!m_LineHash.ContainsKey(key)) m_LineHash.Add(key, new LineDict(a, b));
        }

        public RectangleD BoundRect
        {
            get { return RectangleD.Around(_vertices); }
        }

        public object Clone()
        {
            TerrainModel model = new TerrainModel();
            foreach (Vertex v in _vertices) model.AddVertex((Vertex)v.Clone());
            if (_vertices.IsSorted) model._vertices.SortById();
            foreach (Face f in _faces) model.AddFace(new Face(f.Pt1, f.Pt2, f.Pt3));
            return model;
        }
    }
}
