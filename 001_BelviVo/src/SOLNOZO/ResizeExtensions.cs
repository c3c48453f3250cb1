/*
 * Resizes a pixel grid either to an explicit size or by a scale factor; Scale computes the target
 * size and then delegates to Resize.
 */
using System;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
    internal static class ResizeExtensions
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static T[,] Resize<T>(this object image,
            UMB size, jpG mode) where T : struct, PgK
        {
            
            // Only jpG.Normal and jpG.GIMP are handled; any other mode throws
            // NotSupportedException.
            switch (mode)
            {
                case jpG.Normal:
                    return Spd.MqO<T>(image, size);
                case jpG.GIMP:
                    return ppY.fqM<T>(image, size);
                default:
                    throw new NotSupportedException();
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static T[,] Scale<T>(this object image, float factor, jpG mode) where T : struct, PgK
        {
            var size = default(UMB);
            // Math.Round rounds halves to even, so a width of 101 at factor 0.5 gives 50.5 and is
            // stored as 50, while 103 gives 51.5 and is stored as 52.
            size.Width = (int)Math.Round(PixelArray.Width<T>(image) * factor);
            size.pGK((int)Math.Round(PixelArray.Height<T>(image) * factor));
            return image.Resize<T>(size, mode);
        }
    }

    
}
