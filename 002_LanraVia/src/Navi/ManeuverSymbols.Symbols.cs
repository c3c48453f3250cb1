namespace LanraVia.Navi
{
    /// <summary>
    /// Names of the symbols drawn for the navigation instructions.
    /// </summary>
    public partial class ManeuverSymbols
    {
        public const string MessVisInfo = "symbols/mess_visinfo.png";
        public const string MessLefty = "symbols/mess_lefty.png";
        public const string MessLeftySlig1 = "symbols/mess_leftyslig1.png";
        public const string MessRighty = "symbols/mess_righty.png";
        public const string MessRightySlig1 = "symbols/mess_rightyslig1.png";
        public const string MessTr1 = "symbols/mess_tr1.png";
        public const string MessTl1 = "symbols/mess_tl1.png";
        public const string MessRa1 = "symbols/mess_ra1.png";
        public const string MessRoundaboutleft1 = "symbols/mess_roundaboutleft1.png";
        public const string MessRoundaboutleft2 = "symbols/mess_roundaboutleft2.png";
        public const string MessRoundaboutleft3 = "symbols/mess_roundaboutleft3.png";
        public const string MessRoundaboutleft4 = "symbols/mess_roundaboutleft4.png";
        public const string MessRoundaboutleft5 = "symbols/mess_roundaboutleft5.png";
        public const string MessRoundaboutright1 = "symbols/mess_roundaboutright1.png";
        public const string MessRoundaboutright2 = "symbols/mess_roundaboutright2.png";
        public const string MessRoundaboutright3 = "symbols/mess_roundaboutright3.png";
        public const string MessRoundaboutright4 = "symbols/mess_roundaboutright4.png";
        public const string MessRoundaboutright5 = "symbols/mess_roundaboutright5.png";
        public const string MessRoundaboutright0130 = "symbols/mess_roundaboutright0130.png";
        public const string MessRoundaboutright0300 = "symbols/mess_roundaboutright0300.png";
        public const string MessRoundaboutright0430 = "symbols/mess_roundaboutright0430.png";
        public const string MessRoundaboutright0730 = "symbols/mess_roundaboutright0730.png";
        public const string MessRoundaboutright0900 = "symbols/mess_roundaboutright0900.png";
        public const string MessRoundaboutright1030 = "symbols/mess_roundaboutright1030.png";
        public const string MessRoundaboutright1200 = "symbols/mess_roundaboutright1200.png";
        public const string MessRoundaboutleft0130 = "symbols/mess_roundaboutleft0130.png";
        public const string MessRoundaboutleft0300 = "symbols/mess_roundaboutleft0300.png";
        public const string MessRoundaboutleft0430 = "symbols/mess_roundaboutleft0430.png";
        public const string MessRoundaboutleft0730 = "symbols/mess_roundaboutleft0730.png";
        public const string MessRoundaboutleft0900 = "symbols/mess_roundaboutleft0900.png";
        public const string MessRoundaboutleft1030 = "symbols/mess_roundaboutleft1030.png";
        public const string MessRoundaboutleft1200 = "symbols/mess_roundaboutleft1200.png";
        public const string MessRl1 = "symbols/mess_rl1.png";
        public const string MessRr1 = "symbols/mess_rr1.png";
        public const string MessSplitleft1 = "symbols/mess_splitleft1.png";
        public const string MessSplitright1 = "symbols/mess_splitright1.png";
        public const string MessCompassGrey = "symbols/mess_compassgrey.png";
        public const string MessCompassRed = "symbols/mess_compassred.png";
        public const string MessCompassYellow = "symbols/mess_compassyellow.png";
        public const string MessCompassGreen = "symbols/mess_compassgreen.png";
    }
}
