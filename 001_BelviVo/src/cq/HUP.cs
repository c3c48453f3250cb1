namespace cq
{
    /// <summary>
    /// A pixel with three channels; the image helpers take pixel types through this interface as a constraint.
    /// </summary>
    public interface HUP : BUe
    {
    }
}
