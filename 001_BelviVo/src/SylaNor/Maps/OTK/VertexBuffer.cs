using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// The vertices and indices of one mesh, kept in memory and uploaded to an OpenGL vertex and
    /// index buffer when bound. The index size is 2 (ushort) or 4 (uint) bytes.
    /// </summary>
    public sealed class VertexBuffer<TVertex> where TVertex : struct, IUpdate
    {
        readonly int _stride;
        readonly int _indexSize;
        TVertex[] _vertices;
        int _count;
        Array _indices;
        BeginMode _mode;
        int _vbo;
        int _ibo;
        bool _dirty = true;

        public VertexBuffer(int stride, int capacity, int indexSize)
        {
            _stride = stride;
            _indexSize = indexSize;
            _vertices = new TVertex[Math.Max(capacity, 4)];
            BoundingBox = new VertexesBoundingBox();
        }

        public int CountVertex => _count;

        public VertexesBoundingBox BoundingBox { get; private set; }

        #region vertices
        public void Add(TVertex vertex)
        {
            if (_count == _vertices.Length)
                Array.Resize(ref _vertices, _vertices.Length * 2);
            _vertices[_count++] = vertex;
            BoundingBox.IncludePoint(vertex.Position);
            _dirty = true;
        }

        public void AddRange(IEnumerable<TVertex> vertices)
        {
            foreach (var vertex in vertices)
                Add(vertex);
        }

        public void Set(TVertex vertex) => Add(vertex);

        public void SetValue(TVertex vertex) => Add(vertex);

        internal void AddVertex(TVertex vertex) => Add(vertex);

        /// <summary>
        /// Moves vertex <paramref name="index"/> to a new position.
        /// </summary>
        public void Set(int index, Vector3 position)
        {
            _vertices[index].MoveTo(position);
            BoundingBox.IncludePoint(position);
            _dirty = true;
        }

        public void SetValue(int index, Vector3 position) => Set(index, position);

        internal void MoveVertex(int index, Vector3 position) => Set(index, position);

        /// <summary>
        /// Sets the texture coordinates of the vertices from a [2, n] array of u and v values.
        /// </summary>
        internal void SetTextureCoordinates(float[,] uv)
        {
            if (_vertices is TextureVertex[] vertices)
            {
                for (int i = 0; i < _count && i < uv.GetLength(1); i++)
                    vertices[i].uv = new Vector2(uv[0, i], uv[1, i]);
                _dirty = true;
            }
        }
        #endregion

        #region indices
        public void Create(Array indices, BeginMode mode) => SetIndexArray(indices, mode);

        public void Finish(Array indices, BeginMode mode) => SetIndexArray(indices, mode);

        public void SetIndices(Array indices, BeginMode mode) => SetIndexArray(indices, mode);

        public void ArrayData(Array indices, BeginMode mode) => SetIndexArray(indices, mode);

        internal void AssignIndices(Array indices, BeginMode mode) => SetIndexArray(indices, mode);

        void SetIndexArray(Array indices, BeginMode mode)
        {
            _indices = indices;
            _mode = mode;
            _dirty = true;
        }

        uint Index(int i) => Convert.ToUInt32(_indices.GetValue(i));
        #endregion

        #region OpenGL
        /// <summary>
        /// Binds the vertex and index buffer, creating and uploading them when they changed.
        /// </summary>
        internal void BindBuffers()
        {
            if (_vbo == 0)
            {
                _vbo = GL.GenBuffer();
                _ibo = GL.GenBuffer();
                _dirty = true;
            }
            GL.BindBuffer(BufferTarget.ArrayBuffer, _vbo);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, _ibo);
            if (!_dirty)
                return;
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(_count * _stride), _vertices, BufferUsageHint.StaticDraw);
            if (_indexSize == 2)
            {
                var data = new ushort[_indices?.Length ?? 0];
                for (int i = 0; i < data.Length; i++) data[i] = (ushort)Index(i);
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(data.Length * 2), data, BufferUsageHint.StaticDraw);
            }
            else
            {
                var data = new uint[_indices?.Length ?? 0];
                for (int i = 0; i < data.Length; i++) data[i] = Index(i);
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(data.Length * 4), data, BufferUsageHint.StaticDraw);
            }
            _dirty = false;
        }

        /// <summary>
        /// Deletes the OpenGL buffers; the next bind creates them again.
        /// </summary>
        internal void DeleteBuffers()
        {
            if (_vbo != 0) GL.DeleteBuffer(_vbo);
            if (_ibo != 0) GL.DeleteBuffer(_ibo);
            _vbo = _ibo = 0;
        }

        public void Render()
        {
            if (_indices == null)
                return;
            GL.DrawElements(_mode, _indices.Length, _indexSize == 2 ? DrawElementsType.UnsignedShort : DrawElementsType.UnsignedInt, IntPtr.Zero);
        }
        #endregion

        /// <summary>
        /// Intersects the line through <paramref name="origin"/> along <paramref name="direction"/>
        /// with the triangles of the mesh; the hit nearest to the origin is handed back.
        /// </summary>
        internal bool IntersectRay(Vector3 origin, Vector3 direction, out Vector3 hit)
        {
            hit = Vector3.Zero;
            if (_indices == null || _mode != BeginMode.Triangles)
                return false;
            float best = float.MaxValue;
            for (int i = 0; i + 2 < _indices.Length; i += 3)
            {
                var a = _vertices[Index(i)].Position;
                var b = _vertices[Index(i + 1)].Position;
                var c = _vertices[Index(i + 2)].Position;
                var e1 = b - a;
                var e2 = c - a;
                var p = Vector3.Cross(direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f)
                    continue;
                var s = origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1)
                    continue;
                var q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(direction, q) / det;
                if (v < 0 || u + v > 1)
                    continue;
                float t = Vector3.Dot(e2, q) / det;
                if (Math.Abs(t) < best)
                {
                    best = Math.Abs(t);
                    hit = origin + direction * t;
                }
            }
            return best < float.MaxValue;
        }
    }
}
