/*
 * Captures a screen rectangle, circles the mouse position on it and saves it as JPEG, returning
 * the path through the ref parameter; any failure clears the path and returns false.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using LanraVia;
using BelviVo.UI;

using static LanraVia.HelperX;

namespace BelviVo.Native
   {
   public class BitmapHelpers
      {
      [DllImport ("User32.dll")] private static extern bool GetCursorPos (out POINT p);

      struct POINT { public int X; public int Y; };

      [MethodImpl (MethodImplOptions.NoInlining)]
      public static bool CaptureScreenRegion (Eto.Drawing.Rectangle rect, ref string fnWrite)
         {
         bool captured = false;
         try
            {
            // Multiplying by the DPI factor turns logical units into physical pixels: at 1.5, a
            // 100x40 rectangle at (20,10) becomes 150x60 at (30,15), with the casts truncating.
            float flScale = EtoHelper.ScreenDpiFactor;
            int w = (int) (rect.Width * flScale);
            int h = (int) (rect.Height * flScale);
            int x = (int) (rect.Left * flScale);
            int y = (int) (rect.Top * flScale);
            int xMouse;
            int yMouse;
            GetCursorPos (out POINT ptMouse);
            // Cursor coordinates are in screen pixels, so subtracting the scaled origin places
            // them within the bitmap.
            xMouse = ptMouse.X - x;
            yMouse = ptMouse.Y - y;

            using (var bmp = new Bitmap (w, h))
               {
               using (Graphics gfx = Graphics.FromImage (bmp))
                  {
                  gfx.CopyFromScreen (x, y, 0, 0, bmp.Size);

                  int radius = 6;
                  // DrawEllipse takes a bounding box, so its corner sits one radius up and left of
                  // the cursor.
                  gfx.DrawEllipse (Pens.Black, xMouse - radius, yMouse - radius, 2 * radius, 2 * radius);
                  radius = 12;
                  gfx.DrawEllipse (Pens.Black, xMouse - radius, yMouse - radius, 2 * radius, 2 * radius);
                  }

               // Only a null or empty path is replaced, by a generated name in the app's temp
               // directory.
               if (string.IsNullOrEmpty (fnWrite))
                  fnWrite = Path.Combine (QvxApp.TempDir, AddNowToFilename (534.TtS ())) + Imaging.StringResources.aJl2 (414);
               bmp.Save (fnWrite, ImageFormat.Jpeg);
               }

            captured = true;
            }
         catch (Exception)
            {
            fnWrite = null;
            captured = false;
            }

         return captured;
         } // CaptureScreenRegion
      }
   }
