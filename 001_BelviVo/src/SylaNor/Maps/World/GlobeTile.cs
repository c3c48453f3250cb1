/*
 * Keeps one patch of the globe ready to draw: the first Render call starts background tasks that
 * build the tile's mesh and compose its texture from the visible map layers. The task results are
 * only handed over through fields, and the OpenGL objects are made later on the render thread, in
 * BindTexture and CheckVertexArray. Two flags, NeedMeshUpdate and NeedTextureUpdate, decide when a
 * new job starts, and each job's continuation asks the map control to redraw. Once DontNeedAnymore
 * is set, no new jobs start, and the tile is drawn with depth testing turned off.
 * CreateExportImageAsync is a separate path that paints the layers straight into an export image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using LanraVia.Geo;
using LanraVia.Db;
using BelviVo;
using SylaNor.Maps;
using SylaNor.Maps.Export;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Scene;
using System.Threading.Tasks;
using System.Threading;
using SylaNor.Maps.Source;
using Imaging;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// This GlobeTile creates the mesh, downloads maps and puts them in a mesh as texture
    /// </summary>
    public class GlobeTile : IDisposable
    {
        /// <summary>
        /// Passed both to TileMesh.BuildShapeGrid and to the texture renderer.
        /// </summary>
        int _segments = 0;

        private IMapControlQvx1 _mapControlQvx1;
        /// <summary>
        /// Supplies the Key, the bounds used by HitTest, the input to the mesh job and the area
        /// used for export.
        /// </summary>
        internal LocationArea _area;

        /// <summary>
        /// Once true, CheckTexture and CheckVertexBuffer start no new jobs, and Render draws the
        /// tile with the depth test off.
        /// </summary>
        bool _dontNeedAnymore;

        /// <summary>
        /// A tile of the given area; its mesh and its texture are built when it is first drawn.
        /// </summary>
        public GlobeTile( LocationArea area, int segments, IMapControlQvx1 mapControl )
        {
            _area = area;
            _segments = segments;
            _mapControlQvx1 = mapControl;
            // Both flags start true, so the first Render starts the mesh job and the texture job.
            _needTextureUpdate = true;
            _needMeshUpdate = true;
        }

        private Dictionary<IMapLayer, IGraphicsRendererImg32> _graphicsCache = new Dictionary<IMapLayer, IGraphicsRendererImg32>();

        /// <summary>
        /// Set by the texture continuation on a worker thread, and uploaded later by BindTexture on
        /// the render thread.
        /// </summary>
        private PixelImage _image;
        /// <summary>
        /// Filled only when the UseInternalCaches setting is on; reused when a new set of layer
        /// images equals _cachedImages.
        /// </summary>
        private PixelImage _cachedImage;
        private List<PixelImage> _cachedImages;

        /// <summary>
        /// Zero means the current _image has not been uploaded yet. _textureIdOld keeps the
        /// previous handle so it can be deleted once the new upload is done.
        /// </summary>
        private int _textureId;
        private int _textureIdOld;

        private CancellationTokenSource _createTextureCancelTokenSource;
        private bool _needTextureUpdate;

        private CancellationTokenSource _meshCancelTokenSource;
        private bool _needMeshUpdate;

        /// <summary>
        /// The buffer comes from the mesh task. The vertex array is built from it on the render
        /// thread, and _hasNewVertexBuffer tells CheckVertexArray to rebuild it.
        /// </summary>
        private VertexBuffer<TextureVertexNormal> _vertexBuffer;
        private VertexArray<TextureVertexNormal> _vertexArray;
        private bool _hasNewVertexBuffer;

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void Dispose()
        {
            HelperOGL.DisposeNormalVertices( ref _vertexArray );

            HelperOGL.DeleteTextureHandle( ref _textureId );
        }

        public string Key => ( string ) _area.LevelKey;

        public int RenderOrder
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            get
            {
                // Returns 2 only for a retired tile that already has a texture; every other tile
                // gets 1.
                if ( !DontNeedAnymore )
                    return 1;

                if ( _textureId == 0 )
                    return 1;

                return 2;
            }
        }

        public bool DontNeedAnymore
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            get => _dontNeedAnymore;
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            set { _dontNeedAnymore = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void Render( ShaderProgram shaderprogram )
        {
            // Any exception is swallowed, so a failing tile simply draws nothing in this frame.
            try
            {
                // _vertexBuffer stays null until the first mesh job finishes, so the tile draws
                // nothing until then.
                CheckVertexBuffer(); // so this needs to run first

                if ( _vertexBuffer == null )
                    return;

                CheckVertexArray( shaderprogram );

                CheckTexture();

                BindTexture();

                // Depth testing is off only for retired tiles and is turned back on right after
                // the draw call.
                if ( DontNeedAnymore )
                    GL.Disable( EnableCap.DepthTest );

                _vertexArray.Render();

                if ( DontNeedAnymore )
                    GL.Enable( EnableCap.DepthTest );
            }
            catch ( Exception )
            {
            }
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public bool HitTest( Vector3 worldposition, Vector3 cameraposition, Coordinate intersect, ref List<object> infos )
        {
            Vector3 localposition;

            if ( _vertexBuffer == null )
                return false;

            // A known intersection outside this tile's area rules the tile out before any ray test
            // is done.
            if ( intersect != null && !_area.IsPointIn( intersect, 0 ) )
                return false;

            // The ray runs from the world position toward the camera. On a hit, the point on the
            // globe is added to infos.
            localposition = HelperOGL.SafeNormalize( cameraposition - worldposition );

            if ( !_vertexBuffer.IntersectRay( worldposition, localposition, out Vector3 globePosition ) )
                return false;

            infos.Add( globePosition );

            return true;
        }

        public bool NeedTextureUpdate
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            get => _needTextureUpdate;
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            set { _needTextureUpdate = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private bool CompareCache( List<PixelImage> cachedImages, List<PixelImage> images )
        {
            // The lists count as equal only if both exist, have the same length and match item by
            // item through Equals.
            if ( cachedImages == null || images == null )
                return false;

            if ( cachedImages.Count != images.Count )
                return false;

            for ( int i = 0; i < cachedImages.Count; i++ )
            {
                if ( !cachedImages[i].Equals( images[i] ) )
                    return false;
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void CheckTexture()
        {
            if ( DontNeedAnymore )
                return;

            if ( !NeedTextureUpdate )
                return;

            // The flag is cleared before the job starts, so later Render calls do not start it
            // again.
            NeedTextureUpdate = false;

            // A job that is still running is cancelled, so the newest request wins.
            if ( _createTextureCancelTokenSource != null )
            {
                _createTextureCancelTokenSource.Cancel();
                _createTextureCancelTokenSource.Dispose();
            }

            _createTextureCancelTokenSource = new CancellationTokenSource();

            var canceltoken = _createTextureCancelTokenSource.Token;

            Task.Run( () =>
            {
                var images = new List<PixelImage>();

                foreach ( var item in GetRenderLayers( false ) )
                {
                    PixelImage img;

                    // A cancelled job returns null. Its continuation then sees the cancellation
                    // and sets the flag again.
                    if ( canceltoken.IsCancellationRequested )
                        return null;

                    // Each layer's preparer is asked for the image under this tile's Key. Layers
                    // that return null are skipped.
                    img = ( PixelImage ) item.TilePreparer.GetJob( this.Key );

                    if ( img != null )
                        images.Add( img );
                }

                // If the cached image exists and the same images came back, the earlier composite
                // is returned without rendering again.
                if ( _cachedImage != null && CompareCache( images, _cachedImages ) )
                    return _cachedImage;

                // The canvas takes the basemap's original tile size.
                var size = this._mapControlQvx1.Layer.Basemap.OriginalTilePixelSize;

                GraphicsRendererImg32OpenCv graphicsgenerator = new GraphicsRendererImg32OpenCv( size.Width, size.Height, _segments, false );

                foreach ( var img in images )
                {
                    // The white canvas is made only when the first image arrives, and the images
                    // are then handled in the order GetRenderLayers gives.
                    if ( graphicsgenerator.Image == null )
                        graphicsgenerator.Image = new PixelImage( size.Width, size.Height, RgbaColor<byte>.White );

                    graphicsgenerator.Image.CopyTo( img );
                }

                if ( QvxApp.Settings.Maps.TestDebug.UseInternalCaches )
                {
                    _cachedImages = images;
                    _cachedImage = graphicsgenerator.Image;
                }

                return graphicsgenerator.Image;
            }, canceltoken ).ContinueWith( task =>
            {
                // The continuation runs even after a cancel. In that case it only sets the update
                // flag again so that a later Render retries.
                if ( canceltoken.IsCancellationRequested )
                {
                    _needTextureUpdate = true;
                    return;
                }

                if ( task.Status == TaskStatus.RanToCompletion )
                {
                    _image = task.Result;

                    // Setting the id to zero makes the next BindTexture upload _image; the old
                    // handle is deleted after that upload.
                    _textureIdOld = _textureId;
                    _textureId = 0;

                    // Asks for a redraw, so the new texture is uploaded without waiting for other
                    // input.
                    this._mapControlQvx1.Render( eRenderLoopFlags.Render );
                }
            } );
        }

        /// <summary>
        /// Paints each layer into the export renderer in turn. Tile preparers and caches are not
        /// used here.
        /// </summary>
        internal async Task<IGraphicsRendererImg32> CreateExportImageAsync( MapExportParameter exportparameter, bool onlymainmap = false )
        {
            GraphicsRendererImg32OpenCv graphicsgenerator = new GraphicsRendererImg32OpenCv( exportparameter );

            try
            {
                // area refers to this tile's own _area object, so setting FullyCovering changes
                // the tile's area.
                LocationArea area = this._area;
                List<IMapLayer> list = GetRenderLayers( onlymainmap );
                // Paint into graphicsgenerator

                foreach ( var item in list )
                {
                    area.FullyCovering = false;

                    await item.RenderAreaAsync( area, graphicsgenerator, null, CancellationToken.None );

                    // Only raster sources, and only for formats other than JPG, get their overlay
                    // alpha applied to the whole image so far.
                    if ( !( item is RasterMapSource ) )
                        continue;

                    if ( exportparameter.Format == MapExportFormat.Raster_Jpg )
                        continue;

                    byte alpha = ( item.MarkEx.Mark as MapItem ).OverlayAlpha;

                    if ( alpha != 255 )
                        graphicsgenerator.Image.SetAlpha( alpha );
                }
            }
            catch ( Exception )
            {

            }

            return graphicsgenerator;
        }

        /// <summary>
        /// Determine the layers we need to consider for map generation for this LocationArea
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private List<IMapLayer> GetRenderLayers( bool onlymainmap )
        {
            // When onlymainmap is set, only the basemap is used and visibility is ignored.
            if ( onlymainmap )
                return new List<IMapLayer> { this._mapControlQvx1.Layer.Basemap };

            var layers = new List<IMapLayer>();

            try
            {
                // Sorting in descending order and then reversing puts the lowest DrawOrder first;
                // for example 3,1,2 gives 3,2,1 and then 1,2,3.
                var layerlist = this._mapControlQvx1.Layer.Where( l => l.Visible ).OrderByDescending( l => l.DrawOrder )
                    .ToList();

                foreach ( var layer in layerlist )
                {
                    layers.Add( layer );
                }

                layers.Reverse();
            }
            catch ( Exception )
            {

            }

            return layers;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void BindTexture()
        {
            // The upload has to run here on the render thread, because the worker task only sets
            // _image.
            if ( _textureId == 0 && _image != null )
            {
                _textureId = _image.UploadTexture( QvxApp.Settings.Maps.TextureQualityLinear, false );

                HelperOGL.DeleteTextureHandle( ref _textureIdOld );
            }

            // Until a texture exists, the shared empty texture is bound so the mesh can still be
            // drawn.
            if ( _textureId == 0 )
                GL.BindTexture( TextureTarget.Texture2D, HelperOGL.EmptyTexture );
            else
                GL.BindTexture( TextureTarget.Texture2D, _textureId );
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void CheckVertexBuffer()
        {
            if ( DontNeedAnymore )
                return;

            if ( !NeedMeshUpdate )
                return;

            NeedMeshUpdate = false;

            // Any earlier mesh job is cancelled before its replacement starts.
            if ( _meshCancelTokenSource != null )
                _meshCancelTokenSource.Cancel();

            _meshCancelTokenSource = new CancellationTokenSource();

            var canceltoken = _meshCancelTokenSource.Token;

            Task.Run( () => TileMesh.BuildShapeGrid( this._area, _segments, _mapControlQvx1, canceltoken ), canceltoken ).ContinueWith( task =>
             {
                 if ( canceltoken.IsCancellationRequested )
                 {
                     this.NeedMeshUpdate = true;
                     return;
                 }

                 // A null mesh is ignored, and NeedMeshUpdate stays false, so no retry is
                 // scheduled.
                 if ( task.Status == TaskStatus.RanToCompletion && task.Result != null )
                 {
                     this._hasNewVertexBuffer = true;
                     _vertexBuffer = task.Result;

                     this._mapControlQvx1.Render( eRenderLoopFlags.TileMeshCreated );
                 }
             } );
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void CheckVertexArray( ShaderProgram shaderprogram )
        {
            // A new buffer from the mesh task replaces the old vertex array, which is disposed and
            // rebuilt below.
            if ( _hasNewVertexBuffer )
                HelperOGL.DisposeNormalVertices( ref _vertexArray );

            _hasNewVertexBuffer = false;

            if ( _vertexArray != null )
                return;

            // Each vertex is 32 bytes: position, 3 floats at offset 0; normal, 3 floats at offset
            // 12; texture coordinate, 2 floats at offset 24 (12+12+8).
            _vertexArray = new VertexArray<TextureVertexNormal>( _vertexBuffer,
                new VertexAttribute( nameof( TextureVertexNormal.Position ), 3, VertexAttribPointerType.Float,
                    32, 0, false ),
                new VertexAttribute( nameof( TextureVertexNormal.Normal ), 3, VertexAttribPointerType.Float,
                    32, 12, false ),
                new VertexAttribute( nameof( TextureVertexNormal.TextureCoordinate ), 2,
                    VertexAttribPointerType.Float, 32, 24, false ) );

            _vertexArray.Bind( shaderprogram ); // works on buffer only where binded
        }

        public bool NeedMeshUpdate
        {
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            get => _needMeshUpdate;
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
            set { _needMeshUpdate = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void CancelMeshUpdate()
        {
            // Cancelling makes the running job's continuation set NeedMeshUpdate back to true,
            // even though this method clears it.
            if ( _meshCancelTokenSource != null )
                _meshCancelTokenSource.Cancel();

            NeedMeshUpdate = false;
        }
    }
}
