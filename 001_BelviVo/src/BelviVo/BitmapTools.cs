/*
 * Copies an image into a new bitmap of the same size and pixel format at 96 DPI, saving the source
 * and the copy as PNGs named by a resource format string filled with the current tick count.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace BelviVo
{
    public class BitmapTools
    {
        public static Bitmap RenderToBitmap(object xb)
        {
            var image = (Image)xb;
            var save_name = Imaging.StringResources.aJl2(21090);
            image.Save(String.Format(save_name, DateTime.Now.Ticks.ToString()), ImageFormat.Png);
            var mri = new Bitmap(image.Width, image.Height, image.PixelFormat);
            mri.SetResolution(96, 96);
            using (var bri = Graphics.FromImage(mri))
            {
                bri.DrawImageUnscaled(image, Point.Empty);
            }
            // Ticks are read again here, so this file name can differ from the first save.
            mri.Save(String.Format(save_name, DateTime.Now.Ticks.ToString()), ImageFormat.Png);
            return mri;
        }
    }
}
