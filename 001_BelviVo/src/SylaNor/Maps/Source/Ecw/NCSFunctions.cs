/*
 * Declares P/Invoke entry points into the native NCSEcw.dll for opening ECW file views, setting a
 * view window with a band list, reading view lines as BGR or BGRA, and looking up EPSG codes, plus
 * two managed helpers. Views travel as IntPtr handles from NCSOpenFileView to the other calls.
 * Calls return NCSError, which ThrowIfError converts into exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace SylaNor.Maps.Source.Ecw
{
    // ReSharper disable once InconsistentNaming
    static class NCSFunctions
    {
        [DllImport("NCSEcw.dll")]
        public static extern void NCSInit();

        [DllImport("NCSEcw.dll")]
        public static extern void NCSShutdown();

        [DllImport("NCSEcw.dll")]
        public static extern void NCSGetLibVersion(out int NCSLibVersionMajor, out int NCSLibVersionMinor);

        /// <summary>
        /// The file name is marshalled as an ANSI string, so characters outside the current code
        /// page may not survive.
        /// </summary>
        [DllImport("NCSEcw.dll", CharSet = CharSet.Auto)]
        public static extern NCSError NCSOpenFileView([MarshalAs(UnmanagedType.LPStr)] string szFilename, out IntPtr ppFileView, IntPtr pClientCB);

        [DllImport("NCSEcw.dll")]
        public static extern NCSError NCSCloseFileViewEx(IntPtr pFileView, [MarshalAs(UnmanagedType.Bool)] bool bFinalise);

        [DllImport("NCSEcw.dll", CharSet = CharSet.Ansi)]
        public static extern NCSError NCSGetViewFileInfo(IntPtr pFileView, out IntPtr pFileInfo);

        /// <summary>
        /// The band array is copied to native code and back again.
        /// </summary>
        [DllImport("NCSEcw.dll")]
        public static extern NCSError NCSSetFileView(IntPtr pFileView, uint nBands, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 256, SizeParamIndex = 0)] uint[] pBandList, uint nLeft, uint nTop, uint nRight, uint nBottom, uint nDesiredWidth, uint nDesiredHeight);

        [DllImport("NCSEcw.dll")]
        public static extern NCSError NCSReadViewLineBGR(IntPtr pFileView, IntPtr pBGRValue);

        [DllImport("NCSEcw.dll")]
        public static extern NCSError NCSReadViewLineBGRA(IntPtr pFileView, IntPtr pBGRAValue);

        /// <summary>
        /// Unlike the file name, projection and datum go across as wide (UTF-16) strings.
        /// </summary>
        [DllImport("NCSEcw.dll", CharSet = CharSet.Auto)]
        public static extern NCSError NCSGetEPSGCode([MarshalAs(UnmanagedType.LPWStr)] string pProjection, [MarshalAs(UnmanagedType.LPWStr)] string pDatum, out int pnCode);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        // ReSharper disable once UnusedMember.Global
        public static string GetLibVersionText()
        {
            NCSGetLibVersion(out var major, out var minor);

            // The minor number is zero-padded to two digits, so major 5 with minor 3 gives "5.03"
            // and minor 12 gives "5.12".
            return $"{major}.{minor.ToString().PadLeft(2, '0')}";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        // ReSharper disable once IdentifierTypo
        public static void ThrowIfError(this NCSError ncsErr, object obj)
        {
            if (ncsErr == NCSError.NCS_SUCCESS) return;

            // The message carries the enum name and obj's text, and ErrorCode holds the numeric
            // error value.
            throw new System.Runtime.InteropServices.ExternalException($"NCS Error ({ncsErr}) - {obj}", (int)ncsErr);
        }
    }
}
