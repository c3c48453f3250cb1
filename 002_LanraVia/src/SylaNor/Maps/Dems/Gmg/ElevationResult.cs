/*
 * Outcome of an elevation lookup: Ok is zero, and every failure is negative.
 */
namespace SylaNor.Maps.Dems.Gmg
{
    public enum ElevationResult
    {
        Ok, NoValue=-1, OutOfBounds=-2, Error=-3
    }
}
