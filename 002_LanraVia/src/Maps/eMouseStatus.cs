namespace LanraVia.Maps
{
    /// <summary>
    /// State of the mouse buttons and wheel in a map view. The values are those the map control
    /// sets: 0 moving without a button, 2/3 left/right button down, 4/5 left/right button up, 6
    /// moving with a button down, 11 wheel;
    /// 12 left double click, 13 moving with Control held, 14 wheel with Control held; as the
    /// direction of a drag (CurrentMouseKeysStatus.dragdirection) 8/9 horizontal/vertical.
    /// </summary>
    public enum eMouseStatus
    {
        None = 0,
        Mouse = 1,
        LMDown = 2,
        RMDown = 3,
        LMUp = 4,
        RMUp = 5,
        Drag = 6,
        Down = 7,
        DragHorizontal = 8,
        DragVertical = 9,
        ZoomWheel = 11,
        LMDoubleClick = 12,
        CtrlDrag = 13,
        CtrlWheel = 14
    }
}
