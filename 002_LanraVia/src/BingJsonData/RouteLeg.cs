using System.Collections.Generic;

namespace BingJsonData
{
    public class RouteLeg
    {
        public List<ItineraryItem> itineraryItems { get; set; }
    }
}
