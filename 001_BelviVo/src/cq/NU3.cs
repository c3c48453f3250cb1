namespace cq
{
    /// <summary>
    /// A pixel with four channels; the image helpers take pixel types through this interface as a constraint.
    /// </summary>
    public interface NU3 : BUe
    {
    }
}
