namespace LanraVia.Localization
{
    /// <summary>The texts that go with the units the user chose (Geo.Units.Init).</summary>
    public static class Lang
    {
        public static UnitTexts SelectedUnits { get; } = new UnitTexts();

        public class UnitTexts
        {
            /// <summary>Unit of vehicle lengths, widths and heights, as of altitudes (m or ft).</summary>
            public string LENGTH => Geo.Units.UnitStringAlt();

            /// <summary>Unit of a loaded weight (a truck's weight is kept in tons).</summary>
            public string WEIGHTLoaded => "t";

            /// <summary>Text of the button that takes the values of a route profile.</summary>
            public string RouteProfileButton1 => AppResources.TextOk;
        }
    }
}
