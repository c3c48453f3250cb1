namespace LanraVia.Portal
{
    /// <summary>
    /// The server a SearchJob goes to.
    /// </summary>
    public enum eSearchWhere
    {
        None,
        Database,
        Qmv,
        Nominatim,
        NominatimReverse,
        OsmOverpass,
        GPSies,
        easyROUTES,
        TourenfahrerDB,
        Wikidata,
        GeoNamesOrg,
        GoogleGeocode,
        GooglePlaces,
        HERE,
        What3WordsForward,
        What3WordsReverse,
        CountriesPlaceNames,
        BYNAME,
        UserAcc,
        MyModules,
        PurchasedMaps,
        CommercialMaps,
        qnp
    }
}
