/*
 * Holds a font description that is handed by reference to the native text routines, plus three
 * shared presets and two ways to measure a string. Native code reads the struct through ref this,
 * so the order and types of its fields define what it sees. The static constructor runs A6T.UDGQfz
 * first and then builds the presets.
 */
using System;

namespace mp
{
    public partial struct TextFont
    {
        /// <summary>
        /// Private fields still occupy their slots in the layout that native code reads, so they
        /// must stay in this order.
        /// </summary>
        private nint nameFont;
        private dDI color;
        public pDv PpQ;
        private nint ascii;
        private nint greek;
        private nint cyrillic;
        public float np2;
        public float YpW;
        public float hph;
        public int Rpq;
        private float dx;
        private VDi lineType;
        public static TextFont Jpe;
        public static TextFont ypj;
        public static TextFont ypL;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mfs hp0(string text, ref int baseline)
        {
            mfs size = default(mfs);
            // ref this passes this very struct, and native code writes baseline straight into the
            // caller's variable.
            OpenCvNative.GetTextSize(text, ref this, ref size, ref baseline);
            return size;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Hpx(string text, out int width, out int height, out int baseline)
        {
            mfs size = default(mfs);
            // baseline is an out parameter, so it must be assigned before it can be passed by ref;
            // native code then overwrites it.
            baseline = 0;
            OpenCvNative.GetTextSize(text, ref this, ref size, ref baseline);
            width = size.Width;
            // height comes from size.LjH() rather than a plain field.
            height = size.LjH();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static TextFont()
        {
            InitializeModule();
            // The three presets share the face, the 1.0 and the final 1, and differ only in the
            // third argument: 2.0, 0.5 and 0.25.
            Jpe = new TextFont(pDv.HersheyDuplex, 1.0, 2.0, 1);
            ypj = new TextFont(pDv.HersheyDuplex, 1.0, 0.5, 1);
            ypL = new TextFont(pDv.HersheyDuplex, 1.0, 0.25, 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeModule()
        {
            A6T.UDGQfz();
        }
    }
}
