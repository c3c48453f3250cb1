/*
 * Turns a maneuver value into the symbol string used to show it. GetSymbol is a single stateless
 * switch in which most cases return fixed Mess strings. Several related maneuvers share one
 * symbol. The start, destination and intermediate-destination cases instead read the Symbol of the
 * matching default style from DefaultStyles. Any value without a case gets the grey compass symbol
 * rather than an exception.
 */
using LanraVia.Db.Style;

namespace LanraVia.Navi
{
    public partial class ManeuverSymbols
    {
        public static string GetSymbol(eManeuver maneuver)
        {
            switch (maneuver)
            {
                // Straight and ViaPoint share MessVisInfo, so the returned symbol alone cannot
                // tell them apart.
                case eManeuver.Straight:
                    return MessVisInfo;
                case eManeuver.ViaPoint:
                    return MessVisInfo;
                // The three waypoint cases take the Symbol from DefaultStyles on every call
                // instead of a fixed string, so they match the default route waypoint styles.
                case eManeuver.Start:
                    return DefaultStyles.GetDefaultStyle(DefaultStyles.StyleTypes.RouteStartWpStyle).Symbol;
                case eManeuver.Destination:
                    return DefaultStyles.GetDefaultStyle(DefaultStyles.StyleTypes.RouteDestinationWpStyle).Symbol;
                case eManeuver.IntermidiateDest:
                    return DefaultStyles.GetDefaultStyle(DefaultStyles.StyleTypes.RouteWpStyle).Symbol;
                // Left and SharpLeft share one symbol, and HalfLeft, KeepLeft and ForkLeft share
                // another. The right-hand cases below mirror this grouping.
                case eManeuver.Left:
                    return MessLefty;
                case eManeuver.SharpLeft:
                    return MessLefty;
                case eManeuver.HalfLeft:
                    return MessLeftySlig1;
                case eManeuver.KeepLeft:
                    return MessLeftySlig1;
                case eManeuver.ForkLeft:
                    return MessLeftySlig1;
                case eManeuver.Right:
                    return MessRighty;
                case eManeuver.SharpRight:
                    return MessRighty;
                case eManeuver.HalfRight:
                    return MessRightySlig1;
                case eManeuver.KeepRight:
                    return MessRightySlig1;
                case eManeuver.ForkRight:
                    return MessRightySlig1;
                // U-turns pick a symbol by side: MessTr1 for right and MessTl1 for left.
                case eManeuver.UTurnRight:
                    return MessTr1;
                case eManeuver.UTurnLeft:
                    return MessTl1;
                // Plain RoundAbout gets MessRa1. The numbered cases 1 to 5 and the clock-position
                // cases each get their own symbol per side.
                case eManeuver.RoundAbout:
                    return MessRa1;
                case eManeuver.RoundAboutLeft1:
                    return MessRoundaboutleft1;
                case eManeuver.RoundAboutLeft2:
                    return MessRoundaboutleft2;
                case eManeuver.RoundAboutLeft3:
                    return MessRoundaboutleft3;
                case eManeuver.RoundAboutLeft4:
                    return MessRoundaboutleft4;
                case eManeuver.RoundAboutLeft5:
                    return MessRoundaboutleft5;
                case eManeuver.RoundAboutRight1:
                    return MessRoundaboutright1;
                case eManeuver.RoundAboutRight2:
                    return MessRoundaboutright2;
                case eManeuver.RoundAboutRight3:
                    return MessRoundaboutright3;
                case eManeuver.RoundAboutRight4:
                    return MessRoundaboutright4;
                case eManeuver.RoundAboutRight5:
                    return MessRoundaboutright5;
                // The clock suffix carries over unchanged, so RoundAboutRight0430 returns
                // MessRoundaboutright0430. The left variants follow below in the same order.
                case eManeuver.RoundAboutRight0130:
                    return MessRoundaboutright0130;
                case eManeuver.RoundAboutRight0300:
                    return MessRoundaboutright0300;
                case eManeuver.RoundAboutRight0430:
                    return MessRoundaboutright0430;
                case eManeuver.RoundAboutRight0730:
                    return MessRoundaboutright0730;
                case eManeuver.RoundAboutRight0900:
                    return MessRoundaboutright0900;
                case eManeuver.RoundAboutRight1030:
                    return MessRoundaboutright1030;
                case eManeuver.RoundAboutRight1200:
                    return MessRoundaboutright1200;
                case eManeuver.RoundAboutLeft0130:
                    return MessRoundaboutleft0130;
                case eManeuver.RoundAboutLeft0300:
                    return MessRoundaboutleft0300;
                case eManeuver.RoundAboutLeft0430:
                    return MessRoundaboutleft0430;
                case eManeuver.RoundAboutLeft0730:
                    return MessRoundaboutleft0730;
                case eManeuver.RoundAboutLeft0900:
                    return MessRoundaboutleft0900;
                case eManeuver.RoundAboutLeft1030:
                    return MessRoundaboutleft1030;
                case eManeuver.RoundAboutLeft1200:
                    return MessRoundaboutleft1200;
                // Ramps and splits have one symbol per side.
                case eManeuver.RampLeft:
                    return MessRl1;
                case eManeuver.RampRight:
                    return MessRr1;
                case eManeuver.SplitLeft:
                    return MessSplitleft1;
                case eManeuver.SplitRight:
                    return MessSplitright1;
                // Each compass colour maps one-to-one to its own symbol.
                case eManeuver.CompassGrey:
                    return MessCompassGrey;
                case eManeuver.CompassRed:
                    return MessCompassRed;
                case eManeuver.CompassYellow:
                    return MessCompassYellow;
                case eManeuver.CompassGreen:
                    return MessCompassGreen;
                // An enum value without a case, including an integer cast to eManeuver outside its
                // named values, gets the same symbol as CompassGrey.
                default:
                    return MessCompassGrey;
            }
        }
    }
}
