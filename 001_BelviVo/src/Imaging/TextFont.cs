/*
 * Managed copy of the native font struct used by the text calls. The constructor lets native code
 * initialise it, and GetTextSize and MeasureText pass it by ref to measure strings. The three
 * preset duplex fonts differ only in vertical scale.
 */
using System;
using System.Runtime.CompilerServices;

namespace Imaging
{
    public struct TextFont
    {
        /// <summary>
        /// The fields follow the native struct's order and types because the whole struct is passed
        /// by ref, so reordering or adding fields breaks the layout.
        /// </summary>
        private IntPtr nameFont;
        private DoubleRect color;
        public FontFace FontFace;
        private IntPtr ascii;
        private IntPtr greek;
        private IntPtr cyrillic;
        public float HScale;
        public float VScale;
        public float Shear;
        public int Thickness;
        private float dx;
        private LineType lineType;

        /// <summary>
        /// These are public mutable static fields, and assigning one copies the struct.
        /// </summary>
        public static TextFont TallFont = new TextFont(FontFace.CV_FONT_HERSHEY_DUPLEX, 1, 2, 1);
        public static TextFont SmallFont = new TextFont(FontFace.CV_FONT_HERSHEY_DUPLEX, 1, 0.5, 1);
        public static TextFont TinyFont = new TextFont(FontFace.CV_FONT_HERSHEY_DUPLEX, 1, 0.25, 1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextFont(FontFace face, double hscale, double vscale, int thickness = 1)
        {
            // A struct constructor must assign this before passing it by ref, and InitFont then
            // overwrites the fields.
            this = default(TextFont);
            OpenCvNative.InitFont(ref this, face, hscale, vscale, 0, thickness, LineType.LINE_8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntSize GetTextSize(string text, ref int baseline)
        {
            var size = new IntSize();
            OpenCvNative.GetTextSize(text, ref this, ref size, ref baseline);
            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MeasureText(string text, out int width, out int height, out int baseline)
        {
            var size = new IntSize();
            // baseline is an out parameter, so it must be assigned before it can be passed by ref.
            baseline = 0;
            OpenCvNative.GetTextSize(text, ref this, ref size, ref baseline);
            width = size.Width;
            height = size.GetHeight();
        }
    }
}
