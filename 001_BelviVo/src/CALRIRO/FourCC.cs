using Imaging;
namespace CALRIRO
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains a FOURCC.
    /// </summary>
    public class FourCC
    {
        public static readonly object KnownCode1;
        public static readonly object KnownCode2;
        public static readonly object KnownCode3;
        public static readonly object KnownCode4;
        private int _code;

        /// <summary>
        /// Creates a new FourCC.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FourCC(int code)
        {
            this._code = code;
        }

        /// <summary>
        /// Creates a new FourCC from four characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FourCC Parse(char c0, char c1, char c2, char c3)
        {
            // c0 fills the lowest byte, and only the low byte of each char is kept. "ABCD" gives
            // 0x44434241. A last char of 0x80 or above makes the code negative.
            return new FourCC((c0 & 0xff) + ((c1 & 0xff) << 8) + ((c2 & 0xff) << 0x10) + ((c3 & 0xff) << 0x18));
        }

        /// <summary>
        /// Creates a new FourCC parsed from the given string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FourCC Parse(object s)
        {
            // An argument that is not a string throws InvalidCastException. A null argument fails
            // when Length is read.
            string text = (string) s;
            // Exactly four characters are required.
            if (text.Length != 4)
            {
                throw new Exception(StringResources.Get(40198));
            }
            return FourCC.Parse(text[0], text[1], text[2], text[3]);
        }

        /// <summary>
        /// Converts a FourCC to its int code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator int(FourCC block)
        {
            // A null FourCC throws NullReferenceException here.
            return block._code;
        }

        /// <summary>
        /// Creates a new FourCC from an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator FourCC(int fcc)
        {
            // The int is kept as it is, with no check of its bytes.
            return new FourCC(fcc);
        }

        /// <summary>
        /// Creates a new FourCC parsed from the given string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator FourCC(string s)
        {
            return FourCC.Parse(s);
        }
    }
}
