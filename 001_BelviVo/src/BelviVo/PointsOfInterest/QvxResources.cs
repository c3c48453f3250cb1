namespace BelviVo.PointsOfInterest
{
    /// <summary>
    /// The queries of the POIs of a mapsforge POI file in an area ({0} west, {1} south, {2} east,
    /// {3} north) and of categories ({4}, ids separated by commas); the rows are id, data,
    /// category, maxLon and maxLat. Version 1 keeps the category in poi_data, version 2 in
    /// poi_category_map.
    /// </summary>
    static class QvxResources
    {
        public const string mapsforge_poisV1 =
            "SELECT poi_index.id AS id, poi_data.data AS data, poi_data.category AS category, poi_index.maxLon AS maxLon, poi_index.maxLat AS maxLat " +
            "FROM poi_index JOIN poi_data ON poi_data.id = poi_index.id " +
            "WHERE poi_index.maxLon >= {0} AND poi_index.maxLat >= {1} AND poi_index.minLon <= {2} AND poi_index.minLat <= {3} AND poi_data.category IN ({4});";

        public const string mapsforge_poisV2 =
            "SELECT poi_index.id AS id, poi_data.data AS data, poi_category_map.category AS category, poi_index.maxLon AS maxLon, poi_index.maxLat AS maxLat " +
            "FROM poi_index JOIN poi_data ON poi_data.id = poi_index.id JOIN poi_category_map ON poi_category_map.id = poi_index.id " +
            "WHERE poi_index.maxLon >= {0} AND poi_index.maxLat >= {1} AND poi_index.minLon <= {2} AND poi_index.minLat <= {3} AND poi_category_map.category IN ({4});";
    }
}
