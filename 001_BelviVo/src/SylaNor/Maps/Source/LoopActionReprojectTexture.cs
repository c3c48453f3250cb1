/*
 * Renders a source image through a grid mesh whose texture coordinates come from a caller-supplied
 * UV array, and returns the result read back from an offscreen buffer as a new image. InitLoop
 * runs on the loop's own thread and creates a window for its GL context, the shader, the grid mesh
 * and a framebuffer sized to the chosen output. DoJob stores the request in _job and signals it.
 * RenderJob, on the loop thread, draws the request, fills ResultBitmap and reports completion.
 * SetParameters restarts the loop so those GL objects are rebuilt for a new size or segment count,
 * and CancelLoop releases them.
 */
using System;
using System.Collections.Generic;
using Imaging;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using LanraVia;
using LanraVia.Geo;

namespace SylaNor.Maps.Source
{
    public class LoopActionReprojectTexture : SameThreadLoopJobs<PixelImage>
    {
        /// <summary>
        /// Carries one request from DoJob to RenderJob; RenderJob fills in ResultBitmap.
        /// </summary>
        class Job
        {
            public PixelImage SourceBitmap = null, ResultBitmap = null;
            public float[,] Uv = null;
        }

        int _bmpWidth, _bmpHeight;
        int _segments;
        ShaderProgram _shader;
        VertexBuffer<TextureVertex> _vertexBuffer;
        VertexArray<TextureVertex> _vertexArray;
        int fb;
        int rb;
        Job _job = null;

        IDisposable windowcleanup;

        /// <summary>
        /// Nothing happens when all three values match the current ones. Otherwise the loop is
        /// restarted, because InitLoop reads them to size the renderbuffer, the viewport and the
        /// grid.
        /// </summary>
        public void SetParameters(int width, int height, int segments)
        {
            if (width != _bmpWidth || height != _bmpHeight || segments != _segments)
            {
                _bmpWidth = width;
                _bmpHeight = height;
                _segments = segments;

                StopLoop();
                RunLoop();
            }
        }

        public override PixelImage DoJob(params object[] parameter)
        {
            // The as casts give null for an argument of another type, so parameter[0] must be the
            // UV array and parameter[1] the source image.
            var uv = parameter[0] as float[,];
            var b = parameter[1] as PixelImage;
            _job = new Job()
            {
                SourceBitmap = b,
                ResultBitmap = null,
                Uv = uv
            };

            // ResultBitmap is read right after this call, so if RenderJob has not filled it by then, null
            // is returned.
            ReportNewJob();

            var ret = _job.ResultBitmap;
            // Clearing _job makes a later RenderJob pass skip drawing until the next request
            // arrives.
            _job = null;

            return ret;
        }

        protected override void InitLoop()
        {
            base.InitLoop();

            // The window supplies the GL context that every later GL call on this thread uses; it
            // is disposed in CancelLoop.
            var w = new GameWindow();
            w.MakeCurrent();
            windowcleanup = w;
            HelperOGL.DoNothing();

            float width = 1f, height = 1f;
            // The eye sits at (0.5, 0.5, 1) looking toward z = 0, inside a 1 by 1 orthographic
            // volume with depths 0 to 2. The unit square at z = 0 therefore lies at depth 1 and
            // exactly fills the viewport.
            var projection = Matrix4.CreateOrthographic(width, height, 0f, 2f);
            var modelView = Matrix4.LookAt(width / 2f, height / 2f, 1f, width / 2f, height / 2f, 0f, 0f, 1f, 0f);

            _shader = new ShaderProgram(new ShaderTexture());

            var uniforms = new List<Tuple<string, object>>
            {
                Tuple.Create<string, object>(StringResources.aJl2(49302), projection),
                Tuple.Create<string, object>(StringResources.aJl2(49340), modelView)
            };
            _shader.SetUniforms(uniforms);

            // The grid's vertex positions stay fixed; each job replaces only its texture
            // coordinates.
            _vertexBuffer = TileMesh.BuildUnlitGrid(new LocationArea(1, 0, 0, 1), _segments, new Simple());

            // Each vertex is five floats (20 bytes), with the position at offset 0 and the texture
            // coordinate at byte offset 12.
            _vertexArray = new VertexArray<TextureVertex>(_vertexBuffer,
              new VertexAttribute("vPosition", 3, VertexAttribPointerType.Float, 5 * sizeof(float), 0, false),
              new VertexAttribute("vTexCoord", 2, VertexAttribPointerType.Float, 5 * sizeof(float), 3 * sizeof(float), false));
            HelperOGL.DoNothing();

            // The framebuffer is never unbound while the loop runs, so drawing and ReadPixels in
            // RenderJob use the renderbuffer rather than the window.
            fb = GL.GenFramebuffer();
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, fb);
            HelperOGL.DoNothing();

            rb = GL.GenRenderbuffer();
            GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, rb);
            HelperOGL.DoNothing();

            GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.Rgba8, _bmpWidth, _bmpHeight);
            HelperOGL.DoNothing();

            GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, rb);
            HelperOGL.DoNothing();

            if (GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer) != FramebufferErrorCode.FramebufferComplete)
                HelperOGL.DoNothing();

            GL.Viewport(0, 0, _bmpWidth, _bmpHeight);
            // Depth testing is off because only the single flat grid is drawn.
            GL.Disable(EnableCap.DepthTest);
            GL.DepthMask(false);
        }

        protected override void CancelLoop()
        {
            base.CancelLoop();

            GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
            GL.DeleteRenderbuffer(rb);
            GL.DeleteFramebuffer(fb);
            HelperOGL.DisposeTextureVertices(ref _vertexArray);

            // The window is disposed last because the deletions above run in its context.
            windowcleanup.Dispose();
        }

        protected override void RenderJob()
        {
            if (_job != null && _vertexArray != null)
            {
                // generate output
                GL.ClearColor(0, 0, 0, 0);
                // Clearing to transparent black leaves every pixel the grid does not cover at
                // zero.
                GL.Clear(ClearBufferMask.ColorBufferBit);
                HelperOGL.DoNothing();

                _vertexBuffer.SetTextureCoordinates(_job.Uv);
                _vertexArray.Bind(_shader);
                HelperOGL.DoNothing();

                // The source is uploaded again for each job, and its handle is deleted once the
                // pixels have been read.
                var texId = _job.SourceBitmap.UploadTexture(true, false);
                GL.BindTexture(TextureTarget.Texture2D, texId);
                HelperOGL.DoNothing();

                _vertexArray.Render();
                HelperOGL.DoNothing();

                // ReadPixels copies the whole _bmpWidth by _bmpHeight renderbuffer straight into
                // the new image's pixel array at 32 bits per pixel.
                _job.ResultBitmap = new PixelImage(_bmpWidth, _bmpHeight);
                using (var bits = ImageFactory.WrapArray<RgbaColor<byte>>(_job.ResultBitmap.GetPixels()))
                    GL.ReadPixels(0, 0, _bmpWidth, _bmpHeight, HelperOGL.SelectPixelFormat(32), PixelType.UnsignedByte, bits.ImageData);
                HelperOGL.DoNothing();

                HelperOGL.DeleteTextureHandle(ref texId);
            }

            // Completion is reported whether or not anything was drawn.
            ReportJobDone();
        }
    }
}
