namespace LanraVia.Db
{
    /// <summary>
    /// Names the database gives its own categories, and the summary text of routes.
    /// </summary>
    public static class Locals
    {
        public const string RouteWptsStr = "RouteWptsStr";
        public const string IndividualTracksCategorie = "IndividualTracksCategorie";
        public const string ActiveRoutesCategorie = "ActiveRoutesCategorie";
    }
}
