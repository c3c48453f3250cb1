namespace LanraVia.Qmv
{
    /// <summary>
    /// Where a label stands against its anchor point.
    /// </summary>
    public enum TextAlign
    {
        Left,
        Center,
        Right
    }
}
