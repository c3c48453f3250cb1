using System;
using System.Runtime.InteropServices;

namespace MeltaLia.LibRAW
{
    /// <summary>
    /// The C interface of the LibRaw library (libraw_*), which reads camera RAW files; the library
    /// itself is loaded from the machine ("libraw"). The structures carry the fields the program
    /// reads, in the order of libraw's headers.
    /// </summary>
    internal static class RAWLib
    {
        const string Lib = "libraw";

        public enum LibRaw_init_flags { LIBRAW_OPTIONS_NONE = 0 }

        public enum LibRaw_errors { LIBRAW_SUCCESS = 0 }

        public enum LibRaw_interpolation_quality { LINEAR = 0, VNG = 1 }

        public enum LibRaw_FBDD_noise_reduction { FULL_FBDD = 2 }

        public enum LibRaw_highlight_mode { CLIP = 0 }

        public enum LibRaw_output_bps { BPS8 = 8 }

        public enum LibRaw_output_color { RAW = 0 }

        public enum LibRaw_output_formats { TIFF = 1 }

        [StructLayout(LayoutKind.Sequential)]
        public struct libraw_processed_image_t
        {
            public ushort type;
            public ushort height;
            public ushort width;
            public ushort colors;
            public ushort bits;
            public uint data_size;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] data;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct libraw_decoder_info_t
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string decoder_name;
            public uint decoder_flags;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct libraw_iparams_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] public string guard;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string make;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string model;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string software;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string normalized_make;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string normalized_model;
            public uint maker_index;
            public uint raw_count;
            public uint dng_version;
            public uint is_foveon;
            public int colors;
            public uint filters;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)] public byte[] xtrans;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string cdesc;
            public uint xmplen;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct libraw_imgother_t
        {
            public float iso_speed;
            public float shutter;
            public float aperture;
            public float focal_len;
            public long timestamp;
            public uint shot_order;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public uint[] gpsdata;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)] public float[] parsed_gps;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] parsed_gps_flags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string desc;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string artist;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public float[] analogbalance;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct libraw_makernotes_lens_t
        {
            public ulong LensID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string Lens;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct libraw_lensinfo_t
        {
            public float MinFocal;
            public float MaxFocal;
            public float MaxAp4MinFocal;
            public float MaxAp4MaxFocal;
            public float EXIF_MaxAp;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string LensMake;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string Lens;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string LensSerial;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string InternalLensSerial;
            public ushort FocalLengthIn35mmFormat;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] nikon;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)] public byte[] dng;
            public libraw_makernotes_lens_t makernotes;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int progress_callback(IntPtr data, int stage, int iteration, int expected);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_init(LibRaw_init_flags flags);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern LibRaw_errors libraw_open_file(IntPtr lr, [MarshalAs(UnmanagedType.LPStr)] string file);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern LibRaw_errors libraw_unpack(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern LibRaw_errors libraw_dcraw_process(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_dcraw_make_mem_image(IntPtr lr, ref int errc);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_dcraw_clear_mem(IntPtr img);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern LibRaw_errors libraw_dcraw_ppm_tiff_writer(IntPtr lr, [MarshalAs(UnmanagedType.LPStr)] string filename);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_close(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_strerror(LibRaw_errors errorcode);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl, EntryPoint = "libraw_strerror")] public static extern IntPtr strerror(int errorcode);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_strprogress(int stage);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_version();
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern int libraw_versionNumber();
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern uint libraw_capabilities();
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern int libraw_cameraCount();
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_cameraList();
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern LibRaw_errors libraw_get_decoder_info(IntPtr lr, IntPtr info);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_get_iparams(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_get_imgother(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr libraw_get_lensinfo(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern int libraw_get_raw_width(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern int libraw_get_raw_height(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern int libraw_get_iwidth(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern int libraw_get_iheight(IntPtr lr);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_demosaic(IntPtr lr, LibRaw_interpolation_quality value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_output_tif(IntPtr lr, LibRaw_output_formats value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_no_auto_bright(IntPtr lr, int value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_bright(IntPtr lr, float value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_fbdd_noiserd(IntPtr lr, LibRaw_FBDD_noise_reduction value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_gamma(IntPtr lr, int index, float value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_highlight(IntPtr lr, LibRaw_highlight_mode value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_output_bps(IntPtr lr, LibRaw_output_bps value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_output_color(IntPtr lr, LibRaw_output_color value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_user_mul(IntPtr lr, int index, float value);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] public static extern void libraw_set_progress_handler(IntPtr lr, progress_callback callback, IntPtr data);
    }
}
