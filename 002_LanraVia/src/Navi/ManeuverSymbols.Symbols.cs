namespace LanraVia.Navi
{
    /// <summary>
    /// Names of the symbols drawn for the navigation instructions (found among the embedded images by name).
    /// </summary>
    public partial class ManeuverSymbols
    {
        public const string MessVisInfo = "mess_visinfo";
        public const string MessLefty = "mess_lefty";
        public const string MessLeftySlig1 = "mess_leftyslig1";
        public const string MessRighty = "mess_righty";
        public const string MessRightySlig1 = "mess_rightyslig1";
        public const string MessTr1 = "mess_tr1";
        public const string MessTl1 = "mess_tl1";
        public const string MessRa1 = "mess_ra1";
        public const string MessRoundaboutleft1 = "mess_roundaboutleft1";
        public const string MessRoundaboutleft2 = "mess_roundaboutleft2";
        public const string MessRoundaboutleft3 = "mess_roundaboutleft3";
        public const string MessRoundaboutleft4 = "mess_roundaboutleft4";
        public const string MessRoundaboutleft5 = "mess_roundaboutleft5";
        public const string MessRoundaboutright1 = "mess_roundaboutright1";
        public const string MessRoundaboutright2 = "mess_roundaboutright2";
        public const string MessRoundaboutright3 = "mess_roundaboutright3";
        public const string MessRoundaboutright4 = "mess_roundaboutright4";
        public const string MessRoundaboutright5 = "mess_roundaboutright5";
        public const string MessRoundaboutright0130 = "mess_roundaboutright0130";
        public const string MessRoundaboutright0300 = "mess_roundaboutright0300";
        public const string MessRoundaboutright0430 = "mess_roundaboutright0430";
        public const string MessRoundaboutright0730 = "mess_roundaboutright0730";
        public const string MessRoundaboutright0900 = "mess_roundaboutright0900";
        public const string MessRoundaboutright1030 = "mess_roundaboutright1030";
        public const string MessRoundaboutright1200 = "mess_roundaboutright1200";
        public const string MessRoundaboutleft0130 = "mess_roundaboutleft0130";
        public const string MessRoundaboutleft0300 = "mess_roundaboutleft0300";
        public const string MessRoundaboutleft0430 = "mess_roundaboutleft0430";
        public const string MessRoundaboutleft0730 = "mess_roundaboutleft0730";
        public const string MessRoundaboutleft0900 = "mess_roundaboutleft0900";
        public const string MessRoundaboutleft1030 = "mess_roundaboutleft1030";
        public const string MessRoundaboutleft1200 = "mess_roundaboutleft1200";
        public const string MessRl1 = "mess_rl1";
        public const string MessRr1 = "mess_rr1";
        public const string MessSplitleft1 = "mess_splitleft1";
        public const string MessSplitright1 = "mess_splitright1";
        public const string MessCompassGrey = "mess_compassgrey";
        public const string MessCompassRed = "mess_compassred";
        public const string MessCompassYellow = "mess_compassyellow";
        public const string MessCompassGreen = "mess_compassgreen";
    }
}
