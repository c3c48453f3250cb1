namespace LanraVia.Maps
{
    /// <summary>
    /// How a map window shows the world: flat (the usual 2-D map), as a globe (3-D), or as a
    /// virtual world of bitmap maps. The other names are those the windows use for the same modes.
    /// </summary>
    public enum Worldmodes
    {
        Usual,
        Globe,
        Virtual
    }
}
