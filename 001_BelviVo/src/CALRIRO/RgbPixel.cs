/*
 * Holds a three-component pixel and copies a byte pixel into a uj4<byte> colour.
 */
using System;
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public struct RgbPixel<T> : Ue0<T>, ceu, teW, ced<T>
        where T : struct {
        public T QQ0;
        public T CQa;
        public T uQe;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RgbPixel(T first, T second, T third) { WwX.uelS4z(); QQ0 = first; CQa = second; uQe = third; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() { return String.Format(swa.Ko63(39240), QQ0, CQa, uQe); }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void GQm(RgbPixel<byte> source, ref uj4<byte> color) {
            // QQ0, CQa and uQe go to WQo, NQn and L4z in order, with no scaling; any other field
            // of color keeps what the caller passed.
            color.WQo = source.QQ0; color.NQn = source.CQa; color.L4z = source.uQe;
        }
    }
}
