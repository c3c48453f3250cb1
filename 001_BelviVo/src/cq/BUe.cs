namespace cq
{
    /// <summary>
    /// Any pixel type (marker for the pixel structs); the image helpers take pixel types through this interface as a constraint.
    /// </summary>
    public interface BUe
    {
    }
}
