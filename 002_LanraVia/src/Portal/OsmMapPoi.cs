namespace LanraVia.Portal
{
    /// <summary>
    /// Names of the OSM POI kinds the Overpass search offers (as symbol names and labels) and, for
    /// some, the OSM tags the search asks for (BuildNodeQuery).
    /// </summary>
    public static class OsmMapPoi
    {
        public const string s_aerodrome = "aerodrome";
        public const string s_arts = "arts_centre";
        public const string s_atm = "atm";
        public const string s_bank = "bank";
        public const string s_camp_site = "camp_site";
        public const string s_drinking_water = "drinking_water";
        public const string s_ev_charging = "charging_station";
        public const string s_food_shop = "food_shop";
        public const string s_fuel = "fuel";
        public const string s_hospital = "hospital";
        public const string s_hotel = "hotel";
        public const string s_info = "info";
        public const string s_information = "information";
        public const string s_museum = "museum";
        public const string s_park = "park";
        public const string s_parking = "parking";
        public const string s_petrol = "fuel";
        public const string s_post_office = "post_office";
        public const string s_rail = "railway_station";
        public const string s_restaurant = "restaurant";
        public const string s_shop = "shop";
        public const string s_supermarket = "supermarket";
        public const string s_toilets = "toilets";

        public const string HintAccommodation = "tourism=camp, hotel, guest_house, apartment, chalet";
        public const string HintCamping = "tourism=camp_site";
        public const string HintEatingDrinking = "amenity=cafe, fast_food, pub, restaurant";
        public const string HintHealth = "amenity=dentist, doctors, hospital, pharmacy";
        public const string HintPetrol = "amenity=fuel";
        public const string HintPost = "amenity=post_office";
        public const string HintToilets = "amenity=toilets";
    }
}
