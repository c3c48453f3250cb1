using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using SylaNor.Maps;
using SylaNor.Maps.OTK;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// A class to hold a generalised element being rendered.
    /// </summary>
    public partial class XYZIndicator : IRenderObject
    {
        /// <summary>
        /// Verticies of the object 
        /// </summary>
        private VertexBuffer<ColouredVertex> _vertexBuffer = null;
        /// <summary>
        /// _vertexArray and _shader start null. Render calls InitBuffers before using them, and
        /// Dispose tolerates a null array.
        /// </summary>
        private VertexArray<ColouredVertex> _vertexArray = null;
        private ShaderProgram _shader = null;
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        private float _length = 0.0f;

        #region properties

        /// <summary>
        /// The cursor position
        /// </summary>
        public Vector3 Cursor
        {
          set
          {
            // The setter dereferences _vertexBuffer without a null check, so the buffer must exist
            // before the cursor is set. There is no getter, so the position can only be pushed
            // into the buffer, not read back. The vertex array is bound again with the shader
            // after the change.
            this._vertexBuffer.Set(7, value);
            _vertexArray.Bind(this._shader);
          }
        }
        #endregion

        #region constructor & initialisation

        /// <summary>
        /// Init
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XYZIndicator(float length) { _length = length; }

        #endregion

        /// <summary>
        /// Makes the shader and the vertices once: the X, Y and Z axes from the center (red,
        /// green, blue, _length long) and a white line from the center to the cursor (vertex 7).
        /// </summary>
        private void InitBuffers()
        {
          if (_vertexBuffer != null)
            return;
          _shader = new ShaderProgram(new ShaderColor());
          _vertexBuffer = new VertexBuffer<ColouredVertex>(28, 8, 2);
          _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, Color4.Red));
          _vertexBuffer.Set(new ColouredVertex(new Vector3(_length, 0, 0), Color4.Red));
          _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, Color4.Green));
          _vertexBuffer.Set(new ColouredVertex(new Vector3(0, _length, 0), Color4.Green));
          _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, Color4.Blue));
          _vertexBuffer.Set(new ColouredVertex(new Vector3(0, 0, _length), Color4.Blue));
          _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, Color4.White));
          _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, Color4.White));
          _vertexBuffer.SetIndices(new ushort[] { 0, 1, 2, 3, 4, 5, 6, 7 }, BeginMode.Lines);
          _vertexArray = new VertexArray<ColouredVertex>(_vertexBuffer, new VertexAttribute[] {
            new VertexAttribute(ShaderColor.mVertexLocationName, 3, VertexAttribPointerType.Float, 28, 0, false),
            new VertexAttribute(ShaderColor.mColorLocationName, 4, VertexAttribPointerType.Float, 28, 12, false) });
          _vertexArray.Bind(_shader);
        }

        #region IRenderObject implementation

        /// <summary>
        /// These fields back the IRenderObject properties below. Until they are set, the indicator
        /// is visible, not selected and drawn in the first pass.
        /// </summary>
        private Vector3 _location;
        private Vector4 _rotation;
        private Vector3 _size;
        private bool _change;
        private bool _selected;
        private bool _hidden;
        private bool _renderlast;
        private string _key;
        private string _name;

        /// <summary>
        /// Children are ignored, so ApplyBinding has no effect on this object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddChild(IRenderObject o, Imaging.IntRect c, bool change_entity)
        {}

        /// <summary>
        /// Draws nothing; only the overload taking shader parameters renders.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Render(OpenTK.Matrix4 projection_matrix, OpenTK.Matrix4 view_matrix) {}


        /// <summary>
        /// Render
        /// </summary>
        /// <param name="shader_params"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Render(List<Tuple<string, object>> shader_params)
        {
          // A hidden indicator returns before InitBuffers, so no GL work is done for it.
          if (this.Hidden) return;
          
          // This runs on every visible render, so InitBuffers must be safe to call repeatedly.
          InitBuffers();
          // No extra uniforms are set beyond shader_params.
          _shader.SetUniforms(shader_params, new Tuple<string, object>[0]);
          // The line width is not restored afterwards. Later line draws in the same GL context
          // also use width 3 until something resets it.
          GL.LineWidth(3);
          HelperOGL.DoNothing();
          _vertexArray.Render();
        }

        /// <summary>
        /// Dispose of remaining resources
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
          // If Dispose runs before the first render, there is no vertex array and nothing is
          // released here.
          if (_vertexArray != null)
            _vertexArray.Dispose();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HitTest(Vector3 position, LanraVia.Geo.Coordinate coordinate, ref System.Collections.Generic.List<object> hits)
        {
            // Always false, so the indicator is never reported as a hit when picking.
            return false;
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public Vector3 Location
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._location;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            this._location = value;
          }
        }

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>The rotation.</value>
        public Vector4 Rotation
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._rotation;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            this._rotation = value;
          }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public Vector3 Size
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._size;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            this._size = value;
          }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is changing.
        /// </summary>
        /// <value><c>true</c> if this instance is changing; otherwise, <c>false</c>.</value>
        public bool IsChanging
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._change;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            _change = value;
          }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SylaNor.Maps.World.XYZIndicator"/> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._selected;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            this._selected = value;
          }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SylaNor.Maps.World.XYZIndicator"/> is hidden.
        /// </summary>
        /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
        public bool Hidden
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._hidden;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            // Read by Render, which skips all drawing while this is true.
            this._hidden = value;
          }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SylaNor.Maps.World.XYZIndicator"/> renders last.
        /// </summary>
        /// <value><c>true</c> if render last; otherwise, <c>false</c>.</value>
        public bool RenderLast
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._renderlast;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            // Read by RenderObjectTools.Render to decide which of the two passes draws this
            // object.
            this._renderlast = value;
          }
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._key;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            this._key = value;
          }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          get
          {
            return this._name;
          }
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          set
          {
            this._name = value;
          }
        }

        public bool IsMouseOver { get; set; }

        /// <summary>
        /// The indicator draws no source data, so a source change does not touch it.
        /// </summary>
        public void OnSourceChanged(object sender, LanraVia.Db.WhatsChanging what)
        {
        }

        #endregion

    }
}
