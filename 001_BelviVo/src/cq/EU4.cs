namespace cq
{
    /// <summary>
    /// A pixel whose channels are of type T; the image helpers take pixel types through this interface as a constraint.
    /// </summary>
    public interface EU4<T> : BUe where T : struct
    {
    }
}
