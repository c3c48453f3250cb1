/*
 * Draws a temporary OpenGL outline on the map. It can be a band from an anchor through the pointer
 * to a second fixed point, a rectangle or eight-point circle spanned by the anchor and the
 * pointer, or a bounding box shifted by the pointer's offset from the anchor. StartMove, DrawPoint
 * and Configure set the points and mode and drop the vertex buffer. The next Render rebuilds that
 * buffer with zeroed vertices, and OnSourceChanged, given the pointer coordinate as sender,
 * rewrites the vertex positions in world space. Configure also remembers the previously shown
 * points so RedrawUndo can show them again.
 */
using System;
using System.Collections.Generic;
using Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World.Shape;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// A temporary drag outline drawn as one five-vertex line strip (eight vertices for a
    /// circle). It ignores hit tests and children.
    /// </summary>
    public class Rubberband : IRenderObject
    {
        private VertexBuffer<ColouredVertex> _vertexBuffer = null;
        private VertexArray<ColouredVertex> _vertexArray = null;
        private ShaderProgram _shader = null;
        private IMapControlQvx1 _mapControl = null;
        private Color4 _color = new Color4();
        public IWorldShape WorldShape { internal get; set; }
        /// <summary>
        /// _c0 is the anchor the pointer is measured from and _c1 the band's second fixed end;
        /// Configure zeroes the altitude of both.
        /// </summary>
        private Coordinate _c0, _c1;
        private bool _isInit;
        /// <summary>
        /// When set, and the mode is neither Rectangle nor Circle, OnSourceChanged draws these four
        /// corners moved by the pointer's offset from _c0.
        /// </summary>
        private LocationArea _boundingBox;
        private DrawingEntityType _drawMode;
        public Coordinate InitPoint {         get{ return _c0; }     }

        public Rubberband(IMapControlQvx1 mapControl)
        {
            _mapControl = mapControl;
        }

        /// <summary>Where the moved point started; the moves are measured from it.</summary>
        public Coordinate startMapPoint { get; private set; }

        /// <summary>
        /// Starts the band of a moved or inserted point: from the point before it, through the
        /// pointer, to the point after it on its track or route (a lone point: to itself). With
        /// keepSelection false only the start is kept and the band stays hidden.
        /// </summary>
        public void StartMove(IMarkEx moving, bool keepSelection, Coordinate start)
        {
            // Falls back to the moving point's own coordinate, then to a new Coordinate, so
            // startMapPoint is never null.
            startMapPoint = start ?? moving.Coordinate() ?? new Coordinate();
            Coordinate before = null, after = null;
            var parent = moving.Parent();
            if (parent != null)
            {
                // An inserted point sits on the hit line of its parent, a moved one at its hit index.
                int prev = moving.MouseHit?.PointIdx - 1 ?? parent.MouseHit?.LineIdx ?? -1;
                int next = moving.MouseHit?.PointIdx + 1 ?? prev + 1;
                int count = parent.Track.CountPoints;
                // Indices outside the track leave the neighbour null, as for the first point of a
                // track (prev -1).
                if (prev >= 0 && prev < count) before = parent.Track.GetPoint(prev).Coordinate;
                if (next >= 0 && next < count) after = parent.Track.GetPoint(next).Coordinate;
            }
            // A missing neighbour is replaced by the other one, and with neither the band
            // collapses onto the start point.
            before = (before ?? after ?? startMapPoint).Clone();
            after = (after ?? before).Clone();
            Configure(_color, before, after);
            // Configure has just set Hidden to false, so this line alone decides visibility.
            Hidden = !keepSelection;
        }

        /// <summary>
        /// With both fixed points equal, the band runs from c1 to the pointer and back; the current
        /// draw mode is kept.
        /// </summary>
        public void DrawPoint(Coordinate c1)
        {
            Configure(_color, c1, c1, _drawMode);
        }


        /// <summary>
        /// The points shown before the last Configure; both are null if the outline was hidden
        /// then.
        /// </summary>
        private Coordinate _undoC0, _undoC1;
        public void RedrawUndo()
        {
            // Nothing was visible before the last change, so undoing means hiding.
            if (_undoC0 == null) { Hide(); return; }
            Configure(_color, _undoC0, _undoC1, _drawMode);
        }


        // -----------------------------------------------------------------------------------------------       
        /// <summary>
        /// Establish initial points for rubberband for initial gl renderring.
        /// </summary>
        public void Configure(Color4 color, Coordinate c0, Coordinate c1, DrawingEntityType drawMode = DrawingEntityType.Rubberband)
        {
            // Captured before _c0 and _c1 are overwritten below, which is why these lines come
            // first.
            _undoC0 = Hidden ? null : _c0;
            _undoC1 = Hidden ? null : _c1;

            // The old vertex array is handed to the map control for disposal rather than disposed
            // here.
            if (_vertexArray != null)
                _mapControl.RegisterDisposable(_vertexArray);

            // A null buffer makes the next Render rebuild it with the new colour and mode; until
            // then OnSourceChanged returns early.
            _vertexBuffer = null;

            _color = color;
            // Written as a negation so a NaN alpha is also raised to 0.5, leaving the outline at
            // least half opaque.
            if (!(_color.A >= 0.5f))
                _color.A = 0.5f;
            _c0 = c0;    
            _c1 = c1;
            // Both points are flattened to altitude 0 before projection.
            _c0.Altitude = 0;
            _c1.Altitude = 0;
            _drawMode = drawMode;
            Hidden = false;
        }
        // -----------------------------------------------------------------------------------------------       
        /// <summary>
        /// Responsible for update of vertex buffer.
        /// </summary>
        public void OnSourceChanged(object sender, WhatsChanging what)
        {
            // Any exception ends the update silently, for example when the sender is not a
            // Coordinate and c is null.
            try
            {
                if (Hidden) return;

                Coordinate c = sender as Coordinate;

                // Null between Configure and the next Render, so pointer moves before the first
                // render are ignored.
                if (_vertexBuffer == null) return;

                // Mark rect ---------------------------------------------
                if (_drawMode == DrawingEntityType.Rectangle)
                {
                    // Corners mix the anchor and pointer: anchor (10, 20) and pointer (12, 25)
                    // give (10, 20), (10, 25), (12, 25), (12, 20) and back to (10, 20), closing
                    // the strip in five vertices.
                    Coordinate c1 = new Coordinate(_c0.Latitude, c.Longitude);
                    Coordinate c2 = new Coordinate(c.Latitude, _c0.Longitude);

                    Vector3 v0 = WorldShape.ToWorldPosition(_c0);
                    Vector3 v1 = WorldShape.ToWorldPosition(c1);
                    Vector3 v2 = WorldShape.ToWorldPosition(c);
                    Vector3 v3 = WorldShape.ToWorldPosition(c2);

                    _vertexBuffer.Set(0, v0);
                    _vertexBuffer.Set(1, v1);
                    _vertexBuffer.Set(2, v2);
                    _vertexBuffer.Set(3, v3);
                    _vertexBuffer.Set(4, v0);

                    _vertexArray.Bind(_shader);
                    return;
                }

                // Mark circle ---------------------------------------------
                if (_drawMode == DrawingEntityType.Circle)
                {
                    // The circle is computed from the two mixed corners of the same rectangle and
                    // written into vertices 0 to 7; the buffer has eight vertices only if it was
                    // created while the mode was Circle.
                    Coordinate c0 = new Coordinate(_c0.Latitude, c.Longitude);
                    Coordinate c1 = new Coordinate(c.Latitude, _c0.Longitude);
                    List<Coordinate> cs = Calculations.CalcCirclePoints(c0, c1, 8);
                    for(int i=0; i<cs.Count; ++i) 
                    {
                        Vector3 vi = WorldShape.ToWorldPosition(cs[i]);
                        _vertexBuffer.Set(i, vi);
                    }
                    _vertexArray.Bind(_shader);
                    return;
                }

                // Moved bounding box ---------------------------------------------
                if (_boundingBox != null)
                {
                    // The pointer's offset from the anchor is added to every corner, so the box
                    // moves with the drag.
                    Coordinate cv = c - _c0;

                    Vector3 toNorthwest = WorldShape.ToWorldPosition(_boundingBox.Northwest + cv);
                    Vector3 toNortheast = WorldShape.ToWorldPosition(_boundingBox.Northeast + cv);
                    Vector3 toSoutheast = WorldShape.ToWorldPosition(_boundingBox.Southeast + cv);
                    Vector3 toSouthwest = WorldShape.ToWorldPosition(_boundingBox.Southwest + cv);

                    _vertexBuffer.Set(0, toNorthwest);
                    _vertexBuffer.Set(1, toNortheast);
                    _vertexBuffer.Set(2, toSoutheast);
                    _vertexBuffer.Set(3, toSouthwest);
                    _vertexBuffer.Set(4, toNorthwest);

                    _vertexArray.Bind(_shader);
                    return;
                }

                // rubberband ---------------------------------------------
                {
                    // The strip runs anchor, pointer, second end; the last end is repeated to fill
                    // the five indices, adding only zero-length segments.
                    Vector3 v0 = WorldShape.ToWorldPosition(_c0);
                    Vector3 v1 = WorldShape.ToWorldPosition(_c1);
                    Vector3 v2 = WorldShape.ToWorldPosition(c);

                    _vertexBuffer.Set(0, v0);
                    _vertexBuffer.Set(1, v2);
                    _vertexBuffer.Set(2, v1);
                    _vertexBuffer.Set(3, v1);
                    _vertexBuffer.Set(4, v1);
                }
                _vertexArray.Bind(_shader);
                return;
            }
            catch (Exception) { }
        }
        // -----------------------------------------------------------------------------------------------       
        /// <summary>
        /// Creation of vertex buffer. It should be called before renderring.
        /// </summary>
        private void CreateVertexBuffer()
        {
            // The shader is created once and kept across buffer rebuilds.
            if (_shader == null)
                _shader = new ShaderProgram(new ShaderColor());
            // An existing buffer is reused until Configure clears it.
            if (_vertexBuffer != null)
                return;

            // 28 bytes per vertex: three position floats plus four colour floats, seven floats of
            // four bytes each.
            _vertexBuffer = new VertexBuffer<ColouredVertex>(28, 8, 2);
            // Five vertices, matching indices 0 to 4 of the line strip (eight for a circle, below).
            _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, _color));
            _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, _color));

            ushort[] indices = new ushort[] { 0, 1, 2, 3, 4 };
            // The circle takes eight points; its strip goes back to vertex 0 to close.
            if (_drawMode == DrawingEntityType.Circle)
            {
                for (int i = 5; i < 8; i++)
                    _vertexBuffer.Set(new ColouredVertex(Vector3.Zero, _color));
                indices = new ushort[] { 0, 1, 2, 3, 4, 5, 6, 7, 0 };
            }
            _vertexBuffer.SetIndices(indices, BeginMode.LineStrip);

            // Position reads three floats at byte 0 and colour four floats at byte 12, both with
            // the 28-byte stride.
            _vertexArray = new VertexArray<ColouredVertex>(_vertexBuffer, new VertexAttribute[] { 
                new VertexAttribute(ShaderColor.mVertexLocationName
                    , 3
                    , VertexAttribPointerType.Float
                    , 28
                    , 0
                    , false)
                , new VertexAttribute(ShaderColor.mColorLocationName
                    , 4
                    , VertexAttribPointerType.Float
                    , 28
                    , 12
                    , false
                    ) });

            _vertexArray.Bind(_shader);
        }
        // -----------------------------------------------------------------------------------------------       
        /// <summary>
        /// Rendering procedure.
        /// </summary>
        public void Render(Matrix4 projection_matrix, Matrix4 view_matrix)
        {
        }
        // -----------------------------------------------------------------------------------------------       
        public void Render(List<Tuple<string, Object>> shader_params)
        {
            // A hidden outline returns before any buffer is built, so nothing is allocated for it.
            if (Hidden) return;
            CreateVertexBuffer();
            // Only the caller's uniforms are set; the extra set is empty.
            _shader.SetUniforms(shader_params, new Tuple<string, object>[0]);

            GL.LineWidth(2f);
            HelperOGL.DoNothing();
            // Depth testing is off while drawing so the outline is not hidden by geometry already
            // drawn, and it is turned back on for later objects.
            GL.Disable(EnableCap.DepthTest);
            _vertexArray.Render();
            GL.Enable(EnableCap.DepthTest);
        }
        // -----------------------------------------------------------------------------------------------       
        public void Hide()
        {
            Hidden = true;
        }
        // -----------------------------------------------------------------------------------------------       
        public bool Hidden { get; set; }
        // -----------------------------------------------------------------------------------------------       
        public bool RenderLast { get; set; }

        /// <summary>
        /// Only the vertex array is released here.
        /// </summary>
        public void Dispose()
        {
            if (_vertexArray != null)
                _vertexArray.Dispose();
        }

        /// <summary>
        /// Children are ignored.
        /// </summary>
        public void AddChild(IRenderObject renderObject, IntRect conversionContext, bool isSelecting)
        {
        }

        /// <summary>
        /// The outline never reports a hit, so picking passes through it.
        /// </summary>
        public bool HitTest(Vector3 location, Coordinate coordinate, ref List<object> list)
        {
            return false;
        }

        public bool IsMouseOver { get; set; }

        public Vector3 Location { get; set; }
        public Vector4 Rotation { get; set; }
        public Vector3 Size { get; set; }
        public bool IsChanging { get; set; }
        public bool Selected { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
    }
}
