namespace LanraVia.Navi
{
    /// <summary>
    /// The texts of the custom routing request; hidden names, each standing for itself.
    /// </summary>
    public partial class GraphhopperCustom
    {
        public const string MessEmpty = "MessEmpty";
        public const string MessNavUnpavedRoadBike = "MessNavUnpavedRoadBike";
        public const string MessRoadClassOfst = "MessRoadClassOfst";
        public const string MessRoadClassPrim = "MessRoadClassPrim";
        public const string MessRoadClassServ = "MessRoadClassServ";
        public const string MessRoadEnvR = "MessRoadEnvR";
    }
}
