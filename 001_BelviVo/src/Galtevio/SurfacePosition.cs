using System;

namespace Galtevio
{
    /// <summary>
    /// class for representing where the object is on the surface
    /// </summary>
    public struct SurfacePosition
    {
        nint nativeHandle;
        IFG source;
        /// <summary>
        /// surface to draw
        /// </summary>
        public JFh Surface;
        nint contextHandle;
        nint bufferHandle;
        nint objectHandle;

        /// <summary>
        /// direction to the north.
        /// </summary>
        public float North;

        /// <summary>
        /// target location.
        /// </summary>
        public float Target;

        /// <summary>
        /// zoom of surface dimensions
        /// </summary>
        public float Zoom;

        public int FieldIndex;
        /// <summary> 
        /// 1SURFACEは何mか
        /// </summary>
        float metersPerSurface;

        /// <summary>
        /// how the object is drawn on the surface,unit means 'manual' or 'auto
        /// </summary>
        CFP drawMode;

        /// <summary> point of center of symbol. </summary>
        public static SurfacePosition Center;
        /// <summary> Aligns the symbol to the left. </summary>
        public static SurfacePosition Left;
        /// <summary> Aligns the symbol to the right. </summary>
        public static SurfacePosition Right;

        /// <summary>
        /// creates a new directon data with current scale
        /// </summary>
        /// <param name="surface"></param>
        /// <param name="lon"></param>
        /// <param name="lat"></param>
        /// <param name="scale"></param>
        public SurfacePosition(JFh surface, double lon, double lat, int scale = 1)
        {
            // A struct constructor must assign every field before this is passed by ref. Setting
            // this to default clears all handles and values first.
            this = default(SurfacePosition);
            // Fills the position from lon/lat with a heading of zero and automatic draw mode.
            TFr.YqL(ref this, surface, lon, lat, 0d, scale, CFP.Auto);
        }

        /// <summary>
        /// gets directions from 数値
        /// </summary>
        /// <param name="textDirection"></param>
        /// <returns></returns>
        public si0 ParseDirection(string textDirection, ref int index)
        {
            // Parsing may update this struct as well as the result, since it is passed by ref. The
            // index is both read and advanced by the parser.
            si0 ret = new si0();
            TFr.oqG(textDirection,
                ref this, ref ret, ref index);
            return ret;

        }

        /// <summary>
        /// gets size from text
        /// </summary>
        /// <param name="textSize"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void ParseSize(string textSize, out int width, out int height, out int index)
        {
            si0 ret = new si0();
            // Unlike ParseDirection, size parsing always starts at the beginning of the text. The
            // caller gets back the position where the parser stopped.
            index = 0;
            TFr.oqG(textSize,
                ref this, ref ret, ref index);

            // The width and height are read from the same parsed result that ParseDirection
            // returns.
            width = ret.Width;
            height = ret.imI();
        }
    }
}
