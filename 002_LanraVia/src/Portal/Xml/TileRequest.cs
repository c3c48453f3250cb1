/*
 * Holds plain field-only classes for track search results. Both gpsies and easyroutes have the
 * same shape: a meta block describing the request and its paging, plus a list of track entries.
 * The field names are lowercase and match the serialised keys.
 */
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Db;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace LanraVia.Portal.Xml
{
    public class gpsies
    {
        public meta meta;
        public List<track> tracks;
    }
    public class easyroutes
    {
        public meta meta;
        public List<track> tracks;
    }

    /// <summary>
    /// Records the search centre (lat, lon, perimeter) and paging values (resultPage, limit,
    /// resultSize). It also stores the result box as north-west and south-east corners.
    /// </summary>
    public class meta
    {
        public string requestUrl;
        public string downloadBaseUrl;
        public double lat;
        public double lon;
        public double perimeter;
        public string trackType;
        public int resultPage;
        public int limit;
        public int resultSize;
        public double northWestLat;
        public double northWestLon;
        public double southEastLat;
        public double southEastLon;
    }
    /// <summary>
    /// Length is held twice: as approxLength text and as a numeric trackLengthM in metres.
    /// </summary>
    public class track
    {
        public string title;
        public string fileId;
        public string downloadLink;
        public string description;
        public string approxLength;
        public int countTrackpoints;
        public int altitudeMinHeightM;
        public int altitudeMaxHeightM;
        public int altitudeDifferenceM;
        public string externalLink;
        public double startPointLat;
        public  double startPointLon;
        public double endPointLat;
        public double endPointLon;
        public string startPointCountry;
        public string endPointCountry;
        public double trackLengthM;
        public int totalAscentM;
        public int totalDescentM;
        public string duration;
        public string tourStatus;
        public string tourMessage;
        public string image ;
    }
}
