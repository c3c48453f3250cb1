namespace LanraVia.Declares.CompassControl
{
    /// <summary>
    /// How the compass turns.
    /// </summary>
    public enum eCompassMode
    {
        Fix
    }
}
