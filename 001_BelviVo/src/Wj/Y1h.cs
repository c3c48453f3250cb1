namespace Wj
{
    /// <summary>
    /// Marks a pixel colour type.
    /// </summary>
    public interface Y1h
    {
    }
}
