/*
 * A delegate converting a struct source into a by-ref struct destination, and an internal
 * four-double struct.
 */
namespace mp
{
    public delegate void PixelConverter<TSource, TDestination>(TSource source, ref TDestination destination) where TSource : struct where TDestination : struct;

    internal struct DoubleQuad
    {
        public double A;
        public double B;
        public double C;
        public double D;
    }

}
