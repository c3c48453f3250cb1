using System;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// What the render loop of a map control has to do on its next turn.
    /// </summary>
    [Flags]
    public enum eRenderLoopFlags
    {
        None = 0,
        Render = 1 << 0,
        LayerDirty = 1 << 1,
        MouseEvent = 1 << 2,
        KeyEvent = 1 << 3,
        Resize = 1 << 4,
        Delayed = 1 << 5,
        CreateGlobe = 1 << 6,
        TileMeshCreated = 1 << 7,
        CamChanged = 1 << 8,
        CaliOrShapeChanged = 1 << 9,
        UpdateVisibleTiles = 1 << 10,
        RedrawAllTiles = 1 << 11,
        MeshDirty = 1 << 12,
        QmvRefresh = 1 << 13,
        QRefresh = 1 << 14,
        DashSettingsChanged = 1 << 15,
        MapWindowCountChanged = 1 << 16,
        ScaleFactorChanged = 1 << 17,
        UnitsChanged = 1 << 18,
        ResolutionChanged = 1 << 19,
        SaveRenderbuffer = 1 << 20,
        RenderSuspendTillNextResize = 1 << 21,
        CancelLoop = 1 << 22,
    }
}
