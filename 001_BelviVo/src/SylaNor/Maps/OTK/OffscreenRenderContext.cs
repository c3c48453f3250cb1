/*
 * Reads the pixels of the current OpenGL framebuffer back into a PixelImage, and holds the GL
 * objects and window behind an offscreen target so they can be released together. Resize must be
 * called before CaptureFrame, because the capture uses the stored width and height both to size
 * the image and as the read rectangle; until then both are zero.
 */
using System;
using System.Collections.Concurrent;

using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
    {
    // https://github.com/opentk/opentk/blob/master/OpenTK/GameWindow.cs
    // https://github.com/opentk/opentk/blob/b8de25149d3effff646949e9b9d5df54ad47878d/src/OpenTK/GameWindow_Desktop.cs
    public class OffscreenRenderContext : IDisposable
        {
        private Action _cleanUp = null;
        private int _bmpWidth;
        private int _bmpHeight;


        /// <summary>
        /// Does nothing while no clean-up action is set.
        /// </summary>
        public void Dispose()
            {
            if (_cleanUp != null)
                _cleanUp();
            }


        public OffscreenRenderContext ()
            {
            }


        public void Resize (int width, int height)
            {       
            _bmpWidth = width;
            _bmpHeight = height;
            }


        public Imaging.PixelImage CaptureFrame ()
            {
            var bmp = new Imaging.PixelImage(_bmpWidth, _bmpHeight);

            using (var bmpdata = Imaging.ImageFactory.Pin<Imaging.RgbaColor<byte>> (bmp.GetPixels()))
                {
                // Reads from the lower-left corner of the framebuffer bound for reading, straight
                // into the pinned pixel memory, which is released when the using block ends.
                GL.ReadPixels (0, 0, _bmpWidth, _bmpHeight, HelperOGL.SelectPixelFormat(32), PixelType.UnsignedByte, bmpdata.ImageData);
                }


            return bmp;
            }


        private sealed class OffscreenResources
            {
            public int renderbuffer;
            public int framebuffer;
            public GameWindow window;


            /// <summary>
            /// The GL objects are deleted before the window that owns their context is disposed.
            /// </summary>
            internal void ReleaseResources ()
                {
                GL.BindRenderbuffer (RenderbufferTarget.Renderbuffer, 0);
                GL.DeleteRenderbuffer (renderbuffer);
                GL.DeleteFramebuffer (framebuffer);
                window.Dispose ();
                }
            }
        }
    }
