namespace SylaNor.Maps.World.Shape
{
    /// <summary>
    /// What a world shape reads from a camera position, or how it moves the camera.
    /// </summary>
    public enum CameraProperty
    {
        Zoom,
        AltWorld,
        AltMax,
        Center,
        Closer,
        DragMove,
        DragRotate,
        MoveNorth,
        MoveSouth,
        MoveEast,
        MoveWest,
        ResetNorth,
        ShowArea,
        Sichtweite,
        TileLevel,
        InfoNearFar,
        UpdateFactors,
    }
}
