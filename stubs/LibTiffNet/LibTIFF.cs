// Stand-in for LibTiffNet (a wrapper of the native libtiff; not served): the TIFF calls of the
// raster map reader, handed on to BitMiracle.LibTiff.NET. A file handle is an IntPtr that holds
// the opened Tiff.
using System;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace LibTiffNet
{
    /// <summary>TIFF tag numbers.</summary>
    public enum TIFFTAG
    {
        IMAGEWIDTH = 256,
        IMAGELENGTH = 257,
        BITSPERSAMPLE = 258,
        SAMPLESPERPIXEL = 277,
        ROWSPERSTRIP = 278,
        TILEWIDTH = 322,
        TILELENGTH = 323,
    }

    public static class LibTIFF
    {
        static Tiff Get(IntPtr handle) => (Tiff)GCHandle.FromIntPtr(handle).Target;

        /// <summary>Opens a TIFF file; IntPtr.Zero if it cannot be read.</summary>
        public static IntPtr Open(string path, string mode)
        {
            var tiff = Tiff.Open(path, mode);
            return tiff == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(tiff));
        }

        public static void Close(IntPtr handle)
        {
            if (handle == IntPtr.Zero) return;
            var gch = GCHandle.FromIntPtr(handle);
            ((Tiff)gch.Target).Dispose();
            gch.Free();
        }

        public static bool IsTiled(IntPtr handle) => Get(handle).IsTiled();

        /// <summary>Reads an integer tag of the current page; false (value 0) if the page has none.</summary>
        public static bool GetField(IntPtr handle, int tag, out int value)
        {
            var field = Get(handle).GetField((TiffTag)tag);
            value = field == null ? 0 : field[0].ToInt();
            return field != null;
        }

        public static bool GetField(IntPtr handle, int tag, out uint value)
        {
            bool found = GetField(handle, tag, out int v);
            value = (uint)v;
            return found;
        }

        public static bool GetField(IntPtr handle, int tag, out ushort value)
        {
            bool found = GetField(handle, tag, out int v);
            value = (ushort)v;
            return found;
        }

        /// <summary>Makes page number the current page; false if there is no such page.</summary>
        public static bool SetDirectory(IntPtr handle, ushort number) => Get(handle).SetDirectory((short)number);

        /// <summary>Reads the tile that holds pixel x, y of the current page into raster as RGBA (tile width times length ints).</summary>
        public static bool ReadTileRGBA(IntPtr handle, int x, int y, IntPtr raster)
        {
            var tiff = Get(handle);
            int width = tiff.GetField(TiffTag.TILEWIDTH)[0].ToInt();
            int length = tiff.GetField(TiffTag.TILELENGTH)[0].ToInt();
            var pixels = new int[width * length];
            if (!tiff.ReadRGBATile(x, y, pixels))
                return false;
            Marshal.Copy(pixels, 0, raster, pixels.Length);
            return true;
        }
    }
}
