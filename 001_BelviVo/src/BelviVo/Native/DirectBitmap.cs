/*
 * Wraps a GDI+ Bitmap around a pinned managed int array, so pixels can be read and written by
 * index. The constructor allocates the array, pins it and builds the Bitmap on its address.
 * SetPixel, GetPixel and ToPixelBuffer then all work on that same array. Dispose releases the
 * Bitmap before freeing the pin, and the array stays fixed in memory until it is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelviVo.Native
   {
   /// <summary>
   /// Bitmap backed by a pinned pixel array for direct pixel access.
   /// </summary>
   public class DirectBitmap : IDisposable
      {
      public Bitmap Bitmap { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }

      public int[] Bits { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }

      public bool Disposed { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }

      public int Height { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }

      public int Width { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }

      protected GCHandle BitsHandle { [MethodImpl (MethodImplOptions.NoInlining)] get; [MethodImpl (MethodImplOptions.NoInlining)] private set; }

      [MethodImpl (MethodImplOptions.NoInlining)]
      public DirectBitmap (int width, int height)
         {
         Width = width;
         Height = height;
         // One Int32 per pixel, row-major, matching the 32bpp ARGB format with a stride of width*4
         // bytes.
         Bits = new Int32[width * height];
         // Pinning keeps the array's address fixed, because the Bitmap holds a raw pointer to it.
         BitsHandle = GCHandle.Alloc (Bits, GCHandleType.Pinned);
         Bitmap = new Bitmap (width, height, width * 4, PixelFormat.Format32bppPArgb, BitsHandle.AddrOfPinnedObject ());
         }

      [MethodImpl (MethodImplOptions.NoInlining)]
      public void SetPixel (int x, int y, Color colour)
         {
         // Row-major index: at Width 100, pixel (3,2) is Bits[203]; only the array's own bounds
         // check applies.
         int index = x + (y * Width);
         int col = colour.ToArgb ();

         Bits[index] = col;
         }

      [MethodImpl (MethodImplOptions.NoInlining)]
      public Color GetPixel (int x, int y)
         {
         int index = x + (y * Width);
         int col = Bits[index];
         Color result = Color.FromArgb (col);

         return result;
         }

      [MethodImpl (MethodImplOptions.NoInlining)]
      public Imaging.PixelImage ToPixelBuffer ()
         {
         return new Imaging.PixelImage (BitsHandle, Bits, Width, Height, false, false);
         }

      [MethodImpl (MethodImplOptions.NoInlining)]
      public void Invalidate ()
         {
         } // Invalidate

      [MethodImpl (MethodImplOptions.NoInlining)]
      public void Dispose ()
         {
         if (Disposed)
            return;

         // Set first, so a repeated call returns early and the handle is never freed twice.
         Disposed = true;
         // The Bitmap is disposed before the pin is released, since it still points at the array.
         Bitmap.Dispose ();
         GCHandle handle = BitsHandle;
         handle.Free ();
         } // Dispose
      }
   }
