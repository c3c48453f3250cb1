using Eto.Drawing;

namespace BelviVo.UI.Maps
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// Icon bytes (an encoded image such as PNG) as a bitmap of size by size pixels; a size of 0
        /// keeps the image's own size. The name only tells which icon it is.
        /// </summary>
        public static Image BytesBitmap(this byte[] bytes, string name, int size)
        {
            var bitmap = new Bitmap(bytes);
            if (size <= 0 || (bitmap.Width == size && bitmap.Height == size))
                return bitmap;
            return new Bitmap(bitmap, size, size, ImageInterpolation.High);
        }
    }
}
