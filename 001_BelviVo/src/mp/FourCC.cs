using System;

namespace mp
{
    public class FourCC
    {
        public static readonly object Pim1;
        public static readonly object Mjpg;
        public static readonly object Iyuv;
        public static readonly object vWl;
        private int code;
        private FourCC(int value)
        {
            code = value;
        }

        public static FourCC Parse(char first, char second, char third, char fourth)
        {
            // Packs the low byte of each char, first char lowest, e.g. M,J,P,G gives 0x47504A4D.
            // Higher char bits are dropped; a fourth byte of 0x80 or more gives a negative code.
            return new FourCC((first & 0xFF) + ((second & 0xFF) << 8) + ((third & 0xFF) << 16) + ((fourth & 0xFF) << 24));
        }

        public static FourCC Parse(object text)
        {
            // Only exactly four chars are accepted; a non-string argument fails at the cast.
            if (((string)text).Length != 4)
            {
                throw new Exception((string)B6X.rmQz(40246));
            }
            return Parse(((string)text)[0], ((string)text)[1], ((string)text)[2], ((string)text)[3]);
        }

        public static implicit operator int(FourCC fourCc)
        {
            return fourCc.code;
        }

        public static explicit operator FourCC(int value)
        {
            return new FourCC(value);
        }

        public static explicit operator FourCC(string text)
        {
            return Parse(text);
        }

        static FourCC()
        {
            Pim1 = Parse('P', 'I', 'M', '1');
            Mjpg = Parse('M','J','P','G');
            Iyuv = Parse('I', 'Y', 'U', 'V');
            // -1 cannot be built from four chars through Parse(char, char, char, char).
            vWl = new FourCC(-1);
        }
    }
}
