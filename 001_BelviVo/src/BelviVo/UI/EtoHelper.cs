using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// Helpers for the Eto windows, trees and bitmaps of the program.
    /// </summary>
    public static class EtoHelper
    {
        /// <summary>
        /// The scale of the primary screen (1 at 96 dpi).
        /// </summary>
        public static float ScreenDpiFactor => MainScreen.LogicalPixelSize;

        public static Screen MainScreen => Screen.PrimaryScreen;

        /// <summary>
        /// A toolbar button: the image size of the settings at the screen's scale, with 4 for the
        /// border.
        /// </summary>
        public static Size ButtomImageSize
        {
            get
            {
                var size = (int)(QvxApp.Settings.MainWindowLayout.ToolbarButtonImageSize * ScreenDpiFactor + 4);
                return new Size(size, size);
            }
        }

        /// <summary>
        /// True for a splitter position that lies inside the splitter (between 0 and 1).
        /// </summary>
        public static bool IsInsideSplitter(double relativePosition)
        {
            return relativePosition > 0 && relativePosition < 1;
        }

        /// <summary>
        /// A stored splitter position, or the middle when it lies outside the splitter.
        /// </summary>
        public static double SplitterPositionOrMiddle(double relativePosition)
        {
            return IsInsideSplitter(relativePosition) ? relativePosition : 0.5;
        }

        /// <summary>
        /// Puts a window at the given bounds; where they lie on no screen, it goes to the primary
        /// screen's working area.
        /// </summary>
        public static void MoveOntoScreen(Window window, int left, int top, int width, int height)
        {
            var bounds = new RectangleF(left, top, width, height);
            if (Screen.Screens.Any(s => s.WorkingArea.Intersects(bounds)))
                return;
            var area = MainScreen.WorkingArea;
            window.Location = new Point((int)area.X, (int)area.Y);
            window.Size = new Size(Math.Min(width, (int)area.Width), Math.Min(height, (int)area.Height));
        }

        /// <summary>
        /// Restores the position and size a window of this type had when it was last closed.
        /// </summary>
        public static void LoadWindowPosition(Window window)
        {
            if (!QvxApp.Settings.Dialogs.PositionOnScreen.TryGetValue(window.GetType().Name, out var p) || p.Length != 4)
                return;
            window.Location = new Point(p[0], p[1]);
            window.Size = new Size(p[2], p[3]);
            MoveOntoScreen(window, p[0], p[1], p[2], p[3]);
        }

        public static void SaveWindowPosition(Window window)
        {
            QvxApp.Settings.Dialogs.PositionOnScreen[window.GetType().Name] = new[] { window.Location.X, window.Location.Y, window.Width, window.Height };
        }

        public static void BringToFront(Window window, Window owner)
        {
            window.Owner = owner;
            window.BringToFront();
        }

        public static void RefreshItem(TreeGridView tree, ITreeGridItem item, bool reloadChildren)
        {
            tree.ReloadItem(item, reloadChildren);
        }

        /// <summary>
        /// A bitmap from a stream or bytes: SVG ("image/svg+xml" or a .svg file) drawn at size,
        /// other images read and scaled to size (when size is above 0).
        /// </summary>
        public static Bitmap CreateBitmap(object data, string format, int size)
        {
            if (data == null)
                return null;
            var stream = data as Stream ?? new MemoryStream((byte[])data);
            if (format != null && (format.Contains("svg", StringComparison.OrdinalIgnoreCase)))
                return BelviVo.Skia.SkiaConversions.RenderSvgToBitmap(stream, size);
            var bitmap = new Bitmap(stream);
            if (size <= 0 || (bitmap.Width == size && bitmap.Height == size))
                return bitmap;
            return new Bitmap(bitmap, size, size, ImageInterpolation.High);
        }

        /// <summary>
        /// A symbol in other colours: its light (inner) pixels take color1, its dark (outline)
        /// pixels color2 when given; the transparency of each pixel stays.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap bitmap, int color1, int? color2)
        {
            var result = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppRgba);
            var inner = Color.FromArgb(color1);
            var outer = color2.HasValue ? Color.FromArgb(color2.Value) : (Color?)null;
            using (var source = bitmap.Lock())
            using (var target = result.Lock())
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        var c = source.GetPixel(x, y);
                        if (c.A > 0)
                        {
                            if (c.R + c.G + c.B > 1.5f)
                                c = new Color(inner, c.A);
                            else if (outer.HasValue)
                                c = new Color(outer.Value, c.A);
                        }
                        target.SetPixel(x, y, c);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The image with the icon drawn over its middle.
        /// </summary>
        public static Bitmap Combine(Bitmap image, Bitmap icon)
        {
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(result))
            {
                g.DrawImage(image, 0, 0);
                g.DrawImage(icon, (image.Width - icon.Width) / 2f, (image.Height - icon.Height) / 2f);
            }
            return result;
        }

        /// <summary>
        /// A style drawn as a symbol of the given size: a circle filled with its first colour and
        /// outlined with its second.
        /// </summary>
        public static Bitmap Blend(IMarkStyle style, int size)
        {
            var result = new Bitmap(size, size, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(result))
            {
                g.FillEllipse(Color.FromArgb(style.Color1), 1, 1, size - 2, size - 2);
                g.DrawEllipse(Color.FromArgb(style.Color2), 1, 1, size - 2, size - 2);
            }
            return result;
        }

        /// <summary>
        /// The image with every visible pixel in one colour, its transparency kept.
        /// </summary>
        public static Image SameColor(this Image image, Color color)
        {
            var source = image as Bitmap ?? new Bitmap(image);
            var result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppRgba);
            using (var from = source.Lock())
            using (var to = result.Lock())
            {
                for (int y = 0; y < source.Height; y++)
                    for (int x = 0; x < source.Width; x++)
                        to.SetPixel(x, y, new Color(color, from.GetPixel(x, y).A));
            }
            return result;
        }

        public static byte[] ToByteArray(Bitmap bitmap, ImageFormat format)
        {
            return bitmap.ToByteArray(format);
        }

        /// <summary>
        /// An image from the web, or null when it can't be read.
        /// </summary>
        public static async Task<Bitmap> FromUrlAsync(string url)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var bytes = await client.GetByteArrayAsync(url);
                    return CreateBitmap(bytes, url, 0);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
