namespace LanraVia.Declares
{
    /// <summary>
    /// Declarations of the map view.
    /// </summary>
    public static class Map
    {
        /// <summary>
        /// How the map is drawn.
        /// </summary>
        public enum eMapMode
        {
            Hybrid
        }
    }
}
