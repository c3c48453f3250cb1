namespace SylaNor.Maps.Source
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// All imports and helpers are static; an instance exists only to run InitializeLibrary from
    /// its constructor.
    /// </summary>
    public class VmiNative
    {
        /// <summary>
        /// True only between a Startup whose VmiInit returned true and the next Shutdown.
        /// </summary>
        private static bool _isInit;

        /// <summary>
        /// Does nothing; the reader calls it after each call into the library, as the OpenGL code
        /// calls HelperOGL.DoNothing.
        /// </summary>
        internal static void NoOp()
        {
        }

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiGetLastError")]
        public static extern uint VmiGetLastError();

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiInit")]
        public static extern bool VmiInit();

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiExit")]
        public static extern bool VmiExit();

        /// <summary>
        /// The argument is marshalled as a 4-byte Win32 BOOL, the same size the default marshaller
        /// uses for the bool results of these imports.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiLimitMem")]
        public static extern bool VmiLimitMem([MarshalAs(UnmanagedType.Bool)] bool limit);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiSetMapping")]
        public static extern bool VmiSetMapping(int mapping);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiBeginSession")]
        public static extern IntPtr VmiBeginSession();

        /// <summary>
        /// CharSet.Ansi with LPStr passes a null-terminated ANSI copy of the managed string for the
        /// duration of the call.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiAddLicense", CharSet = CharSet.Ansi)]
        public static extern bool VmiAddLicense([MarshalAs(UnmanagedType.LPStr)] string license);

        /// <summary>
        /// bounds is passed by reference so the library can write to it; the returned handle is the
        /// map argument for the rmi and vmi queries and is paired with VmiCloseFile on the same
        /// session.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiOpenFile", CharSet = CharSet.Ansi)]
        public static extern IntPtr VmiOpenFile(IntPtr session, [MarshalAs(UnmanagedType.LPStr)] string fileName, [MarshalAs(UnmanagedType.LPStr)] string options, ref DoubleRect bounds);

        /// <summary>
        /// bufferSize tells the library the capacity of the string fields in info; ReadMapInfo
        /// pre-fills those fields to that length.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiGetInfo2")]
        public static extern bool RmiGetInfo2(IntPtr map, ref RmiInfo info, int bufferSize);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiGetInfo2")]
        public static extern bool VmiGetInfo2(IntPtr map, ref VmiInfo info, int bufferSize);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiGetEpsg")]
        public static extern int RmiGetEpsg(IntPtr map);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiGetImageRect")]
        public static extern bool RmiGetImageRect(IntPtr map, ref IntRect rect);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiCloseFile")]
        public static extern bool VmiCloseFile(IntPtr session, IntPtr map);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiEndSession")]
        public static extern bool VmiEndSession(IntPtr session);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiMapWorldToImage")]
        public static extern bool RmiMapWorldToImage(IntPtr map, ref DoublePoint world, ref IntPoint image);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiMapImageToWorld")]
        public static extern bool RmiMapImageToWorld(IntPtr map, ref IntPoint image, ref DoublePoint world);

        /// <summary>
        /// The returned handle is the dib argument of VmiRenderDib2 and is paired with
        /// VmiDestroyDib.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiCreateDIB")]
        public static extern IntPtr VmiCreateDib(int width, int height);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiDestroyDIB")]
        public static extern bool VmiDestroyDib(IntPtr dib);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiRenderDIB2")]
        public static extern bool VmiRenderDib2(IntPtr map, ref IntRect target, ref DoubleRect area, int flags, double scale, IntPtr dib);

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiRenderImage2")]
        public static extern bool RmiRenderImage2(IntPtr map, IntPtr buffer, ref IntRect source, ref IntRect target, [MarshalAs(UnmanagedType.Bool)] bool flag);

        /// <summary>
        /// Same entry point as the overload above, but a caller can pass the first element of a
        /// managed byte array, whose address the marshaller hands on.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "rmiRenderImage2")]
        public static extern bool RmiRenderImage2(IntPtr map, ref byte buffer, ref IntRect source, ref IntRect target, [MarshalAs(UnmanagedType.Bool)] bool flag);

        /// <summary>
        /// The returned handle is the argument VmiEndThread takes.
        /// </summary>
        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiBeginThread")]
        public static extern IntPtr VmiBeginThread();

        [DllImport("Vmi_MFC14_x64.dll", EntryPoint = "vmiEndThread")]
        public static extern bool VmiEndThread(IntPtr thread);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Startup()
        {
            // Repeat calls return at once after a successful init; if VmiInit returned false the
            // flag stays false and the next Startup runs the whole sequence again.
            if (_isInit)
                return;

            _isInit = VmiInit();
            // Runs after VmiInit, so the mapping mode and licenses are applied to an initialised
            // library; the bool results of these calls are ignored.
            VmiSetMapping(0);
            // Each call registers a string fetched from Imaging.StringResources, in a fixed order
            // of eight.
            VmiAddLicense(Imaging.StringResources.aJl2(150482));
            VmiAddLicense(Imaging.StringResources.aJl2(150556));
            VmiAddLicense(Imaging.StringResources.aJl2(150630));
            VmiAddLicense(Imaging.StringResources.aJl2(150704));
            VmiAddLicense(Imaging.StringResources.aJl2(150778));
            VmiAddLicense(Imaging.StringResources.aJl2(150852));
            VmiAddLicense(Imaging.StringResources.aJl2(150926));
            VmiAddLicense(Imaging.StringResources.aJl2(151000));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Shutdown()
        {
            // VmiExit runs only when a Startup succeeded; resetting the flag afterwards lets a
            // later Startup initialise the library again.
            if (!_isInit)
                return;

            VmiExit();
            _isInit = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReadMapInfo(IntPtr map, out string description, out string copyright, out int epsg)
        {
            // Each string field is pre-filled with this many spaces, and the same count is handed
            // to the library as the buffer size.
            int bufferSize = 256;
            // Starts as the resource string that later checks compare against, so a branch that
            // never assigns description leaves this value.
            description = Imaging.StringResources.aJl2(151060);
            epsg = RmiGetEpsg(map);

            VmiInfo vmiInfo = default(VmiInfo);
            RmiInfo info = default(RmiInfo);
            info.lpszCopyright = new string(' ', bufferSize);
            info.lpszLicense = new string(' ', bufferSize);
            info.lpszMapInfo = new string(' ', bufferSize);
            info.lpszProductName = new string(' ', bufferSize);
            info.lpszVendorName = new string(' ', bufferSize);
            info.dwVersion = 1;
            RmiGetInfo2(map, ref info, bufferSize);

            // A product code of 0 from rmiGetInfo2 makes the code ask vmiGetInfo2 instead; its
            // record is copied over only if it reports a non-zero product code, so a map neither
            // call recognises keeps the rmi record.
            if (info.dwProductCode == 0)
            {
                vmiInfo.lpszCopyright = new string(' ', bufferSize);
                vmiInfo.lpszLicense = new string(' ', bufferSize);
                vmiInfo.lpszMapInfo = new string(' ', bufferSize);
                vmiInfo.lpszProductName = new string(' ', bufferSize);
                vmiInfo.lpszVendorName = new string(' ', bufferSize);
                vmiInfo.dwVersion = 1;
                VmiGetInfo2(map, ref vmiInfo, bufferSize);

                if (vmiInfo.dwProductCode != 0)
                {
                    // Only the fields both records share are copied; dwMaxPrintWidth,
                    // dwMaxPrintHeight and dwRestrictions are dropped.
                    info.dwVersion = vmiInfo.dwVersion;
                    info.dwVendorCode = vmiInfo.dwVendorCode;
                    info.dwProductCode = vmiInfo.dwProductCode;
                    info.lpszVendorName = vmiInfo.lpszVendorName;
                    info.lpszProductName = vmiInfo.lpszProductName;
                    info.lpszCopyright = vmiInfo.lpszCopyright;
                    info.lpszLicense = vmiInfo.lpszLicense;
                    info.lpszMapInfo = vmiInfo.lpszMapInfo;
                }
            }

            int productCode = info.dwProductCode;
            if (productCode == 5001)
            {
                description = info.lpszMapInfo;
                if (StringEquals(description, Imaging.StringResources.aJl2(151060)))
                    description = info.lpszProductName;
                if (StringEquals(info.lpszCopyright, Imaging.StringResources.aJl2(151060)))
                    info.lpszCopyright = (string)ConcatStrings(Imaging.StringResources.aJl2(151074), info.lpszVendorName);
            }
            else if (productCode == 5002 || productCode == 15101 || productCode == 15102)
            {
                description = Imaging.StringResources.aJl2(151086) + info.lpszMapInfo;
                if (StringEquals(info.lpszCopyright, Imaging.StringResources.aJl2(151060)))
                    info.lpszCopyright = (string)ConcatThreeStrings(Imaging.StringResources.aJl2(151074), info.lpszVendorName, Imaging.StringResources.aJl2(151108));
            }
            else if (productCode == 5070)
            {
                info.lpszCopyright = Imaging.StringResources.aJl2(151208);
                description = info.lpszMapInfo;
            }
            else if (productCode == 6003)
            {
                description = info.lpszMapInfo;
            }
            else
            {
                switch (info.dwVendorCode)
                {
                    case 52:
                        info.lpszCopyright = Imaging.StringResources.aJl2(151280);
                        break;
                    case 55:
                        info.lpszCopyright = Imaging.StringResources.aJl2(151208);
                        description = info.lpszMapInfo;
                        break;
                    case 56:
                        info.lpszCopyright = Imaging.StringResources.aJl2(151294);
                        description = info.lpszMapInfo;
                        break;
                    default:
                        // Trim strips leading and trailing whitespace from the joined text; null
                        // parts concatenate as empty, so the joined result is never null.
                        description = (string)TrimString(ConcatThreeStrings(info.lpszProductName, Imaging.StringResources.aJl2(588), info.lpszMapInfo));
                        break;
                }
            }

            // Read last, after any branch has replaced lpszCopyright.
            copyright = info.lpszCopyright;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VmiNative()
        {
            InitializeLibrary();
        }

        /// <summary>
        /// Casts both arguments to string, so a non-string throws InvalidCastException; two nulls
        /// compare equal, and null never equals a non-null string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object b)
        {
            return (string)a == (string)b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object a, object b)
        {
            return (string)a + (string)b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object a, object b, object c)
        {
            return ((string)a + (string)b) + (string)c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimString(object a)
        {
            return ((string)a).Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeLibrary()
        {
            // Runs again for each new VmiNative instance.
            Imaging.Bootstrap.HvQyAz();
        }

        public struct DoublePoint
        {
            public double x;

            public double y;
        }

        /// <summary>
        /// Fields are laid out in declaration order, Left, Top, Bottom, Right, which differs from
        /// IntRect's order, so assign them by name.
        /// </summary>
        public struct DoubleRect
        {
            public double Left;

            public double Top;

            public double Bottom;

            public double Right;
        }

        public struct IntPoint
        {
            public int x;

            public int y;
        }

        /// <summary>
        /// Declaration order left, top, right, bottom is the order the native side reads.
        /// </summary>
        public struct IntRect
        {
            public int left;

            public int top;

            public int right;

            public int bottom;
        }

        /// <summary>
        /// Mirrors the native record by field order; ReadMapInfo pre-fills its string fields before
        /// the call.
        /// </summary>
        public struct RmiInfo
        {
            public int dwVersion;

            public int dwVendorCode;

            public int dwProductCode;

            public string lpszVendorName;

            public string lpszProductName;

            public string lpszCopyright;

            public string lpszLicense;

            public string lpszMapInfo;
        }

        /// <summary>
        /// Shares the leading three ints and trailing five strings with RmiInfo but has three extra
        /// ints between them, which is why ReadMapInfo copies field by field rather than assigning
        /// one struct to the other.
        /// </summary>
        public struct VmiInfo
        {
            public int dwVersion;

            public int dwVendorCode;

            public int dwProductCode;

            public int dwMaxPrintWidth;

            public int dwMaxPrintHeight;

            public int dwRestrictions;

            public string lpszVendorName;

            public string lpszProductName;

            public string lpszCopyright;

            public string lpszLicense;

            public string lpszMapInfo;
        }
    }
}
