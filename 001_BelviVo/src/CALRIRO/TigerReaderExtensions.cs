/*
 * Extensions that read one item from a TigerReader of IReadOnlyEx and treat it as a typed matrix
 * block. ReadMatrix2D passes that block to BlockBlockReaderExtensions to fill a 2D array.
 */
namespace CALRIRO
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Extension methods for readers of matrix blocks.
    /// </summary>
    public static class TigerReaderExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MatrixBlock<T> ReadBlockBlock<T>(this TigerReader<IReadOnlyEx> reader) where T: struct
        {
            // Read returns the default value, here null, when the read does not finish within
            // WaitTimeOut.
            IReadOnlyEx block = reader.Read();
            if (block == null)
            {
                return null;
            }
            // The as cast returns null when the item is not a MatrixBlock of T. A timeout, a null
            // item and a type mismatch therefore all return null.
            return (block as MatrixBlock<T>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadMatrix2D<T>(this TigerReader<IReadOnlyEx> reader, ref T[,] m) where T: struct
        {
            // The block handed on here may be null.
            BlockBlockReaderExtensions.ReadMatrix2D<T>(reader.ReadBlockBlock<T>(), ref m);
        }
    }
}
