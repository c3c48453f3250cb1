namespace LanraVia.Navi
{
    /// <summary>
    /// Names of the symbols drawn for the navigation instructions; hidden names, each standing
    /// for itself.
    /// </summary>
    public partial class ManeuverSymbols
    {
        public const string MessVisInfo = "MessVisInfo";
        public const string MessLefty = "MessLefty";
        public const string MessLeftySlig1 = "MessLeftySlig1";
        public const string MessRighty = "MessRighty";
        public const string MessRightySlig1 = "MessRightySlig1";
        public const string MessTr1 = "MessTr1";
        public const string MessTl1 = "MessTl1";
        public const string MessRa1 = "MessRa1";
        public const string MessRoundaboutleft1 = "MessRoundaboutleft1";
        public const string MessRoundaboutleft2 = "MessRoundaboutleft2";
        public const string MessRoundaboutleft3 = "MessRoundaboutleft3";
        public const string MessRoundaboutleft4 = "MessRoundaboutleft4";
        public const string MessRoundaboutleft5 = "MessRoundaboutleft5";
        public const string MessRoundaboutright1 = "MessRoundaboutright1";
        public const string MessRoundaboutright2 = "MessRoundaboutright2";
        public const string MessRoundaboutright3 = "MessRoundaboutright3";
        public const string MessRoundaboutright4 = "MessRoundaboutright4";
        public const string MessRoundaboutright5 = "MessRoundaboutright5";
        public const string MessRoundaboutright0130 = "MessRoundaboutright0130";
        public const string MessRoundaboutright0300 = "MessRoundaboutright0300";
        public const string MessRoundaboutright0430 = "MessRoundaboutright0430";
        public const string MessRoundaboutright0730 = "MessRoundaboutright0730";
        public const string MessRoundaboutright0900 = "MessRoundaboutright0900";
        public const string MessRoundaboutright1030 = "MessRoundaboutright1030";
        public const string MessRoundaboutright1200 = "MessRoundaboutright1200";
        public const string MessRoundaboutleft0130 = "MessRoundaboutleft0130";
        public const string MessRoundaboutleft0300 = "MessRoundaboutleft0300";
        public const string MessRoundaboutleft0430 = "MessRoundaboutleft0430";
        public const string MessRoundaboutleft0730 = "MessRoundaboutleft0730";
        public const string MessRoundaboutleft0900 = "MessRoundaboutleft0900";
        public const string MessRoundaboutleft1030 = "MessRoundaboutleft1030";
        public const string MessRoundaboutleft1200 = "MessRoundaboutleft1200";
        public const string MessRl1 = "MessRl1";
        public const string MessRr1 = "MessRr1";
        public const string MessSplitleft1 = "MessSplitleft1";
        public const string MessSplitright1 = "MessSplitright1";
        public const string MessCompassGrey = "MessCompassGrey";
        public const string MessCompassRed = "MessCompassRed";
        public const string MessCompassYellow = "MessCompassYellow";
        public const string MessCompassGreen = "MessCompassGreen";
    }
}
