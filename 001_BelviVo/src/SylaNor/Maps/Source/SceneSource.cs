namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Source names of map marks: MAPS_MARKS_ID marks the maps whose POIs carry coded attributes
    /// that LorrerenTools turns into labels and info texts.
    /// </summary>
    public static class SceneSource
    {
        public const string MAPS_MARKS_ID = "Lorreren";
    }
}
