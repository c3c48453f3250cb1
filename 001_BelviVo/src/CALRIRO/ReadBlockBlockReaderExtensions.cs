/*
 * Extension that turns a source object into a matrix block and hands it to a block writer.
 */
namespace CALRIRO
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Extension methods for writers of matrix blocks.
    /// </summary>
    public static class ReadBlockBlockReaderExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WriteMatrix<T>(this DisposableBase<MatrixBlock<T>> writer, object source) where T: struct, IMatrixElement
        {
            bool result = false;
            // The block is built by MatrixBlockFactory and disposed by the using when Write
            // returns or throws. The method returns the writer's result.
            using (MatrixBlock<T> block = MatrixBlockFactory.Create<T>(source))
            {
                result = writer.Write(block);
            }
            return result;
        }
    }
}
