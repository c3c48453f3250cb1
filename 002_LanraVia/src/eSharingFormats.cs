namespace LanraVia
{
    /// <summary>
    /// Formats the own position is shared in; the setting keeps the number.
    /// </summary>
    public enum eSharingFormats
    {
        Json
    }
}
