namespace LanraVia.Maps
{
    /// <summary>
    /// State of the mouse buttons and wheel in a map view.
    /// </summary>
    public enum eMouseStatus
    {
        None,
        Mouse,
        Down,
        LMDown,
        LMUp,
        RMDown,
        RMUp,
        ZoomWheel
    }
}
