using System;
using System.Runtime.InteropServices;

namespace SylaNor.Maps.Source.Ecw
{
    /// <summary>
    /// The file information of an open ECW view, as the ECW decoder library (NCSGetViewFileInfo)
    /// hands it back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NCSFileInfo
    {
        public uint nSizeX;
        public uint nSizeY;
        public ushort nBands;
        public ushort nCompressionRate;
        public NCSCellSizeUnitType eCellSizeUnits;
        public double fCellIncrementX;
        public double fCellIncrementY;
        public double fOriginX;
        public double fOriginY;
        [MarshalAs(UnmanagedType.LPStr)] public string szDatum;
        [MarshalAs(UnmanagedType.LPStr)] public string szProjection;
        public double fCWRotationDegrees;
        public int eColorSpace;
        public int eCellType;
        public IntPtr pBands;
        public byte nFormatVersion;
    }
}
