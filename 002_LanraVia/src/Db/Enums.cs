namespace LanraVia.Db
{
    /// <summary>
    /// Fixed names of the database: file extension of vector maps and the POI category.
    /// </summary>
    public static class Enums
    {
        public const string ExtQmv = ".qmv";
        public const string PoiCategorie = "PoiCategorie";
    }
}
