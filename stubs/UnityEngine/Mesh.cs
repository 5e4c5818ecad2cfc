// Stand-in for the Unity 4 engine: meshes and mesh filters. A mesh holds its arrays (read back as copies,
// as in Unity) and works out its bounds (also when triangles are set, as Unity does) and normals.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private List<int[]> _subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = (Color[])value.Clone(); }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] sub in _subMeshes)
                    all.AddRange(sub);
                return all.ToArray();
            }
            set
            {
                _subMeshes = new List<int[]> { (int[])value.Clone() };
                RecalculateBounds();
            }
        }

        public int vertexCount
        {
            get { return _vertices.Length; }
        }

        /// <summary>
        /// This is always 1 here, since only Clear and the triangles setter fill the list, each
        /// with one array. Unity lets scripts set the count and fill each submesh with
        /// SetTriangles.
        /// </summary>
        public int subMeshCount
        {
            get { return _subMeshes.Count; }
        }

        public Bounds bounds { get; set; }

        public int[] GetTriangles(int submesh)
        {
            return (int[])_subMeshes[submesh].Clone();
        }

        public void MarkDynamic()
        {
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            _subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(_vertices.Length > 0 ? _vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in _vertices)
                b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            int[] tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(_vertices[tris[i + 1]] - _vertices[tris[i]], _vertices[tris[i + 2]] - _vertices[tris[i]]);
                n[tris[i]] += face;
                n[tris[i + 1]] += face;
                n[tris[i + 2]] += face;
            }
            _normals = Array.ConvertAll(n, v => v.normalized);
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;
        private bool _instanced;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set
            {
                _mesh = value;
                _instanced = false;
            }
        }

        /// <summary>The first read replaces the shared mesh with this filter's own copy.</summary>
        public Mesh mesh
        {
            get
            {
                if (!_instanced && _mesh != null)
                {
                    _mesh = (Mesh)Cloner.Clone(_mesh, null, null);
                    _instanced = true;
                }
                return _mesh;
            }
            set
            {
                _mesh = value;
                _instanced = true;
            }
        }
    }
}
