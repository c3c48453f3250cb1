/*
 * Two internal location record shapes: both carry location and message, and the long one adds name
 * and shared-with text.
 */
namespace LanraVia.Live.Azure
{
    internal class LocationRecordLong
    {
        public string Location { get; set; }

        public string Name { get; set; }

        public string SharedWith { get; set; }

        public string Message { get; set; }
    }

    internal class LocationRecordShort
    {
        public string Location { get; set; }

        public string Message { get; set; }
    }
}
