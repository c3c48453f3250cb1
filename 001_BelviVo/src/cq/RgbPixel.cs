/*
 * Three-field pixel whose byte form maps into d5J through b7D, which q7w and c7T apply to arrays.
 */
using cb;

namespace cq
{
    public struct RgbPixel<T> :
        FUY<T>,
        HUP,
        BUe,
        EU4<T>
        where T : struct
    {
        public T p7X;
        public T Y7p;
        public T p70;

        public RgbPixel(T first, T second, T third)
            : this()
        {
            p7X = first;
            Y7p = second;
            p70 = third;
        }

        public override string ToString()
        {
            return string.Format("Pixel{{{0}}}", p7X, Y7p, p70);
        }

        public static void b7D(RgbPixel<byte> source, ref d5J<byte> target)
        {
            // p7X lands in sre and p70 in zrt, while Y7p keeps the middle field hrG.
            target.sre = source.p7X;
            target.hrG = source.Y7p;
            target.zrt = source.p70;
        }
    }
}
