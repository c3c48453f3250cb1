/*
 * Holds an OpenCV font laid out field by field to match the native struct, so it can be passed by
 * reference to cvInitFont, cvGetTextSize and cvPutText. Instances are filled by native code in the
 * constructor rather than by assigning fields, and the three static presets are built once from
 * that constructor.
 */
using System;

namespace garveDor
{
    // OpenCV font structure - must match the C layout
    public struct CvFont
    {
        private nint nameFont;  // name_font (char*)
        private qt6 color;      // color (CvScalar)
        public etj FontFace;    // font_face
        private nint ascii;     // ascii (int*)
        private nint greek;     // greek (int*)
        private nint cyrillic;  // cyrillic (int*)
        public float HScale;    // hscale
        public float VScale;    // vscale
        public float Shear;     // shear
        public int Thickness;   // thickness
        private float dx;       // dx
        private KtM lineType;   // line_type

        // Common font configurations
        public static CvFont Tall, Medium, Small;
        /// <summary>
        /// The presets share face, horizontal scale and thickness and differ only in vertical
        /// scale: 2.0, 0.5 and 0.25.
        /// </summary>
        static CvFont()
        {
            Tall = new CvFont(etj.HersheyDuplex, 1.0, 2.0, 1);
            Medium = new CvFont(etj.HersheyDuplex, 1.0, 0.5, 1);
            Small = new CvFont(etj.HersheyDuplex, 1.0, 0.25, 1);
        }

        public CvFont(etj type, double fscale, double vscale, int thick = 1)
        {
            // Zeroing first leaves the private pointer fields null before cvInitFont fills the
            // rest, with zero shear and KtM.Link8.
            this = default(CvFont);
            NativeMethods.InitFont(ref this, type, fscale, vscale, 0, thick, KtM.Link8);
        }

        public MbK GetTextSize(string text, ref int baselineY)
        {
            MbK size = default;
            NativeMethods.GetTextSize(text, ref this, ref size, ref baselineY);
            return size;
        }

        public void GetTextSize(string text, out int width, out int height, out int baseline)
        {
            MbK size = default;
            baseline = 0;
            NativeMethods.GetTextSize(text, ref this, ref size, ref baseline);
            width = size.Width;
            height = size.cJ6();
        }
    }
}
