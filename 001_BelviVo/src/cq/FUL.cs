namespace cq
{
    /// <summary>
    /// A pixel with four channels of type T; the image helpers take pixel types through this interface as a constraint.
    /// </summary>
    public interface FUL<T> : EU4<T> where T : struct
    {
    }
}
