using System;

namespace mp
{
    public class Qfj
    {
        public static readonly object bWr;
        public static readonly object WWi;
        public static readonly object cWg;
        public static readonly object vWl;
        private int code;
        private Qfj(int value)
        {
            code = value;
        }

        public static Qfj EWA(char first, char second, char third, char fourth)
        {
            // Packs the low byte of each char, first char lowest, e.g. M,J,P,G gives 0x47504A4D.
            // Higher char bits are dropped; a fourth byte of 0x80 or more gives a negative code.
            return new Qfj((first & 0xFF) + ((second & 0xFF) << 8) + ((third & 0xFF) << 16) + ((fourth & 0xFF) << 24));
        }

        public static Qfj AWs(object text)
        {
            // Only exactly four chars are accepted; a non-string argument fails at the cast.
            if (((string)text).Length != 4)
            {
                throw new Exception((string)B6X.rmQz(40246));
            }
            return EWA(((string)text)[0], ((string)text)[1], ((string)text)[2], ((string)text)[3]);
        }

        public static implicit operator int(Qfj fourCc)
        {
            return fourCc.code;
        }

        public static explicit operator Qfj(int value)
        {
            return new Qfj(value);
        }

        public static explicit operator Qfj(string text)
        {
            return AWs(text);
        }

        static Qfj()
        {
            bWr = EWA('P', 'I', 'M', '1');
            WWi = EWA('M','J','P','G');
            cWg = EWA('I', 'Y', 'U', 'V');
            // -1 cannot be built from four chars through EWA.
            vWl = new Qfj(-1);
        }
    }
}
