/*
 * Hue, saturation and value pixel whose byte form turns into a d5J through CrB, which lrP exposes
 * for one pixel and ArrayConversions applies to whole arrays.
 */
using cb;

namespace cq
{
    public struct HsvPixel<T> :
        FUY<T>,
        HUP,
        BUe,
        EU4<T>
        where T : struct
    {
        public T vrs;
        public T brK;
        public T srW;

        public HsvPixel(T hue, T saturation, T value)
            : this()
        {
            vrs = hue;
            brK = saturation;
            srW = value;
        }

        public override string ToString()
        {
            return string.Format("Pixel{{{0}}}", vrs, brK, srW);
        }

        public static void CrB(HsvPixel<byte> source, ref d5J<byte> target)
        {
            // Zero saturation means no chroma, so all three fields get the value and the sector
            // math is skipped.
            if (0 == source.brK)
            {
                target.zrt = target.hrG = target.sre = source.srW;
                return;
            }

            // Hue is stored halved, so byte 15 means 30 degrees: sector 0, remainder 30. With
            // saturation and value at 255 this gives low 0 and falling and rising 128, so sre gets
            // 255, hrG 128 and zrt 0.
            int degrees = source.vrs * 2;
            int sector = degrees / 60;
            int remainder = degrees % 60;
            var chroma = source.srW * source.brK;
            // chroma / 255 never exceeds srW, so each subtracted term stays within srW and the
            // byte casts cannot wrap.
            byte low = (byte) (source.srW - (chroma / 255));
            byte falling = (byte) (source.srW - (chroma / 255 * remainder / 60));
            byte rising = (byte) (source.srW - (chroma / 255 * (60 - remainder) / 60));

            switch (sector)
            {
                case 0: target.sre = source.srW; target.hrG = rising; target.zrt = low; break;
                case 1: target.sre = falling; target.hrG = source.srW; target.zrt = low; break;
                case 2: target.sre = low; target.hrG = source.srW; target.zrt = rising; break;
                case 3: target.sre = low; target.hrG = falling; target.zrt = source.srW; break;
                case 4: target.sre = rising; target.hrG = low; target.zrt = source.srW; break;
                // Covers sector 5 and also byte hues of 180 and up, whose doubled value reaches
                // 360 or more.
                default: target.sre = source.srW; target.hrG = low; target.zrt = falling; break;
            }
        }
    }

    public static class HsvPixelExtensions
    {
        public static d5J<byte> lrP(this HsvPixel<byte> source)
        {
            // Every branch of CrB sets all three fields, so the default start value never reaches
            // the result.
            d5J<byte> result = default(d5J<byte>);
            HsvPixel<byte>.CrB(source, ref result);
            return result;
        }
    }
}
