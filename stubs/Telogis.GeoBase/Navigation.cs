// Stand-in for Telogis GeoBase navigation (the engine is not served): unit systems and compass
// headings with their texts.
namespace Telogis.GeoBase.Navigation
{
    public enum UnitSystem
    {
        Metric,
        Imperial,
        METRIC = Metric,
        UNIT_METRIC = Metric,
    }

    public enum LocationHeading
    {
        North,
        NorthEast,
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest,
    }

    public static class LocationHeadingExtensions
    {
        /// <summary>The text of a heading; the stand-in has no translations and gives its name.</summary>
        public static string GetText(this LocationHeading heading) => heading.ToString();
    }
}
