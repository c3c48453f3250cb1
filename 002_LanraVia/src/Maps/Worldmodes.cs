namespace LanraVia.Maps
{
    /// <summary>
    /// How the map world is shown: the usual flat map, the 3-D globe, or a virtual world.
    /// </summary>
    public enum Worldmodes
    {
        Usual,
        Globe,
        Virtual
    }
}
