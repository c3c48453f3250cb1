namespace LanraVia.Maps
{
    /// <summary>
    /// How the map world is shown: the usual flat map, the 3-D globe, or a virtual world.
    /// </summary>
    public enum Worldmodes
    {
        Usual,
        Globe,
        Virtual,
        // the names the map windows use for the same modes
        Flat = Usual,
        View2d = Usual,
        World3D = Globe,
        View3d = Globe,
        World = Globe,
    }
}
