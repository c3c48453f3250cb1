/*
 * Copies a region out: pT1 passes Data and Region to PixelArray.t3b, hands that buffer to nGn.J3r,
 * and disposes the buffer before returning the result.
 */
namespace SOLNOZO
{
    public static class ArrayRegionExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T[,] pT1<T>(this ArrayRegion<T> wrapper) where T : struct
        {
            T[,] result = null;
            using (KGt<T> buffer = PixelArray.t3b<T>(wrapper.Data, wrapper.Region))
            {
                result = nGn.J3r<T>(buffer);
            }
            return result;
        }
    }
}
