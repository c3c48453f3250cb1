/*
 * Holds a three-component HSV pixel and converts a byte HSV pixel to a uj4<byte> colour with
 * integer arithmetic; the hue byte is doubled into degrees and split into 60-degree sectors.
 */
using System;
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public struct HsvPixel<T> : Ue0<T>, ceu, teW, ced<T>
        where T : struct {
        public T OQv;
        public T lQy;
        public T fQq;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HsvPixel(T hue, T saturation, T value) { WwX.uelS4z(); OQv = hue; lQy = saturation; fQq = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() { return String.Format(swa.Ko63(39192), OQv, lQy, fQq); }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void eQw(HsvPixel<byte> hsv, ref uj4<byte> color) {
            // Zero saturation means grey: all three channels take the value and the hue is
            // ignored.
            if (hsv.lQy == 0) {
                color.WQo = hsv.fQq; color.NQn = hsv.fQq; color.L4z = hsv.fQq; return;
            }
            // Example: hue 45, saturation 255 and value 200 give degrees 90, sector 1 and offset
            // 30; scaled/255 is 200, so low is 0 and falling and rising are both 100, and sector 1
            // yields 100, 200, 0.
            int degrees = hsv.OQv * 2;
            int sector = degrees / 60, offset = degrees % 60;
            int scaled = hsv.fQq * hsv.lQy;
            // scaled/0xFF is truncated before the offset scaling and never exceeds the value, so
            // none of the byte casts can wrap.
            var low = (byte) (hsv.fQq - (scaled / 0xFF));
            var falling = (byte) (hsv.fQq - ((scaled / 0xFF) * offset) / 60);
            var rising = (byte) (hsv.fQq - ((scaled / 0xFF) * (60 - offset)) / 60);
            switch (sector) { 
                case 0: color.WQo = hsv.fQq; color.NQn = rising; color.L4z = low; break;
                case 1: color.WQo = falling; color.NQn = hsv.fQq; color.L4z = low; break;
                case 2: color.WQo = low; color.NQn = hsv.fQq; color.L4z = rising; break;
                case 3: color.WQo = low; color.NQn = falling; color.L4z = hsv.fQq; break;
                case 4: color.WQo = rising; color.NQn = low; color.L4z = hsv.fQq; break;
                default: color.WQo = hsv.fQq; color.NQn = low; color.L4z = falling; break;
            }
        }
    }
}
