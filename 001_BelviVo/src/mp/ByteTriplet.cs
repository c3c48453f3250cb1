/*
 * Three bytes held as public fields named First, Second and Third.
 */
namespace mp
{
    public struct ByteTriplet
    {
        public byte First;
        public byte Second;
        public byte Third;
    }
}
