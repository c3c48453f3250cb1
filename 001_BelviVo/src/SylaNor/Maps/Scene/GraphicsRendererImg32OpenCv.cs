/*
 * Holds the pixel image a renderer draws into, together with the width, height and segment count
 * that shape it. One constructor takes its sizes from an export parameter, which also makes
 * IsPrinting true; the other constructors leave that parameter null. SetImageData replaces the
 * current image with decoded bytes scaled to the stored size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Imaging;
using SylaNor.Maps.Export;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace SylaNor.Maps.Scene
{
    public partial class GraphicsRendererImg32OpenCv : IGraphicsRendererImg32
    {
        private MapExportParameter _exportParameter;
        /// <summary>
        /// tile needs to draw a background
        /// </summary>
        private bool _needBackground = true;
        private PixelImage _image;
        private int _width;
        private int _height;
        private int _segments;
        public MapExportParameter ExportParameter { get => _exportParameter; set => _exportParameter = value; }
        /// <summary>
        /// True only when an export parameter is present, which among these constructors only the
        /// export-parameter one sets.
        /// </summary>
        public bool IsPrinting => ExportParameter != null;

		public bool NeedBackground { get => _needBackground; set => _needBackground = value; }
        public PixelImage Image { get => _image; set => _image = value; }
        public int Width { get => _width; private set => _width = value; }
        public int Height { get => _height; private set => _height = value; }
        public int Segments { get => _segments; private set => _segments = value; }

        public GraphicsRendererImg32OpenCv(MapExportParameter prep)
        {
            ExportParameter = prep;
            // Tile sizes of zero or less fall back to 100, so an unset tile size yields a 100 by
            // 100 image with 8 segments.
            Width = prep.Prepare.TileWidth > 0 ? prep.Prepare.TileWidth : 100;
            Height = prep.Prepare.TileHeight > 0 ? prep.Prepare.TileHeight : 100;
            Segments = 8;
            Image = new PixelImage(Width, Height);
        }

        public GraphicsRendererImg32OpenCv(int width, int height) : this(width, width, height, true)
        {
        }

        /// <summary>
        /// A blank image of the given size, drawn in tiles cut into the given number of segments.
        /// </summary>
        public GraphicsRendererImg32OpenCv(int width, int height, int segments, bool needBackground)
        {
            Width = width;
            Height = height;
            Segments = segments;
            NeedBackground = needBackground;
            Image = new PixelImage(width, height);
        }

        public void SetImageData(byte[] image)
        {
            // The bytes are decoded first and then resized to Width by Height, so the image keeps
            // the renderer's size whatever the source dimensions are.
            PixelImage mat = new PixelImage(image, Rectangle.Empty);
            Image = mat.Resize(Width, Height, true);
        }
    }
}
