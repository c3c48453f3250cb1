/*
 * Holds one fuel station's E5, E10 and Diesel prices as strings, plus a status and capture time,
 * and turns them into map output. Label builds a marker caption for the fuel types chosen by
 * flags, and PriceInfo builds an HTML block that ToWaypointEx puts in front of a point's info
 * before styling and wrapping it. SortPrices reads one chosen price from every Petrolprice held in
 * the points' More values. It gives the cheapest and dearest the highlight icon styles and clears
 * the rest. GetInstance hands out one shared Tankerkoenig provider, and the static SingleStyle
 * values hold the label and icon looks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Qmv;


namespace LanraVia.Portal.Petrol
{
    public class Petrolprice
    {
        private DateTime _DateTime;
        private string _Status;
        private string _E5;
        private string _E10;
        private string _Diesel;
        /// <summary>
        /// Per-instance styles, separate from the static LabelStyle and IconStyle properties below;
        /// SortPrices writes Iconstyle.
        /// </summary>
        private SingleStyle _Labelstyle;
        private SingleStyle _Iconstyle;
        private static IPetrolprices _instance;

        public DateTime DateTime { [MethodImpl(MethodImplOptions.NoInlining)] get => _DateTime; [MethodImpl(MethodImplOptions.NoInlining)] set => _DateTime = value; }

        public string Status { [MethodImpl(MethodImplOptions.NoInlining)] get => _Status; [MethodImpl(MethodImplOptions.NoInlining)] set => _Status = value; }

        public string E5 { [MethodImpl(MethodImplOptions.NoInlining)] get => _E5; [MethodImpl(MethodImplOptions.NoInlining)] set => _E5 = value; }

        public string E10 { [MethodImpl(MethodImplOptions.NoInlining)] get => _E10; [MethodImpl(MethodImplOptions.NoInlining)] set => _E10 = value; }

        public string Diesel { [MethodImpl(MethodImplOptions.NoInlining)] get => _Diesel; [MethodImpl(MethodImplOptions.NoInlining)] set => _Diesel = value; }

        public SingleStyle Labelstyle { [MethodImpl(MethodImplOptions.NoInlining)] get => _Labelstyle; [MethodImpl(MethodImplOptions.NoInlining)] set => _Labelstyle = value; }

        public SingleStyle Iconstyle { [MethodImpl(MethodImplOptions.NoInlining)] get => _Iconstyle; [MethodImpl(MethodImplOptions.NoInlining)] set => _Iconstyle = value; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Petrolprice(string e5, string e10, string diesel, string status)
        {
            // Local time at construction, shown as the date line in PriceInfo.
            DateTime = System.DateTime.Now;
            E5 = e5;
            E10 = e10;
            Diesel = diesel;
            Status = status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PriceInfo() => string.Format(@"<b>Diesel: {0}<br/>
<b>E10: {1}<br/>
<b>E5: {2}<br/>
<b>Status: {3}<br/>
" + AppResources.ParameterDate + @": </b><font color =""Gray""><i>{4}</i></font>
", Diesel, E10, E5, Status, DateTime);

        /// <summary>
        /// Only the exact lowercase string "closed" counts as closed.
        /// </summary>
        public bool IsClosed { [MethodImpl(MethodImplOptions.NoInlining)] get => Status == "closed"; }

        private static IMarkStyle MarkStyle { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new MarkStyle()
        {
            Color1 = HelperX.Argb2Color(255, 0, 146, 218),
            Color2 = HelperX.Argb2Color(255, 255, 255, 255),
            Symbol = "police-station"
        };


        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Label(int markflags)
        {
            // A closed station's label is just "closed", whatever flags are set.
            if (IsClosed)
                return "closed";
            // Each selected fuel adds one entry, with "\r\n" given to AddToString as separator,
            // and a price that converts to 0 prints " n.a.". For example, E5|Diesel with E5
            // "1.799" and Diesel "0" gives "E5   1.799€" and then " n.a.".
            var flags = (PricesFlags)markflags;
            var ret = "";
            if (flags.HasFlag(PricesFlags.E5))
                HelperX.AddToString(ref ret, "\r\n", Geo.Units.ToDouble(E5) == 0 ? " n.a." : "E5   " + E5 + "€"); 
            if (flags.HasFlag(PricesFlags.E10))
                HelperX.AddToString(ref ret, "\r\n", Geo.Units.ToDouble(E10) == 0 ? " n.a." : "E10  " + E10 + "€");
            if (flags.HasFlag(PricesFlags.Diesel))
                HelperX.AddToString(ref ret, "\r\n", Geo.Units.ToDouble(Diesel) == 0 ? " n.a." : "Diesel  " + Diesel + "€");
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => E10 + "€";



        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IPetrolprices GetInstance()
        {
            // Created on the first call and returned unchanged afterwards.
            if (_instance == null)
            {
                _instance = new Tankerkoenig();
            }
            return _instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SortPrices(List<Poi> pois, int markflags)
        {
            try
            {
                var flags = (PricesFlags)markflags;
                // With several flags set, the later check wins: Diesel over E5 over E10. Values
                // that don't convert to a positive number become "", so they take no part in the
                // ranking.
                Func<Petrolprice, string> getprice = p =>
                {
                    string ret = "";
                    if (flags.HasFlag(PricesFlags.E10))
                        ret = p.E10;
                    if (flags.HasFlag(PricesFlags.E5))
                        ret = p.E5;
                    if (flags.HasFlag(PricesFlags.Diesel))
                        ret = p.Diesel;
                    if (!(Geo.Units.ToDouble(ret) > 0))
                        return "";
                    return ret;
                };
                // Distinct keeps each price string once, and Sort compares them as text, not
                // numbers. For example, {"1.829","0","1.799","1.859"} maps and sorts to
                // {"","1.799","1.829","1.859"}. Remove drops the single "", which leaves cheap
                // "1.799" and expensive "1.859".
                var list = (from p in pois select getprice(p.More as Petrolprice)).Distinct().ToList();
                list.Sort();
                list.Remove("");
                // With two or fewer distinct valid prices nothing is restyled, so earlier
                // Iconstyle values stay.
                if (list.Count <= 2)
                    return;
                var cheap = list.First();
                var expensive = list.Last();
                foreach (var p in pois)
                {
                    // Prices matching neither end get a null Iconstyle. Any exception in the loop
                    // ends the pass silently, and styles set up to that point stay as they are.
                    var o = p.More as Petrolprice;
                    if (getprice(o) == cheap)
                        o.Iconstyle = IconStyleCheap;
                    else if (getprice(o) == expensive)
                        o.Iconstyle = IconStyleExpensive;
                    else
                        o.Iconstyle = null;
                }
            }
            catch (Exception )
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IMarkEx ToWaypointEx(Poi poi)
        {
            var o = poi.More as Petrolprice;
            var wp = poi.ToWP();
            // The price block and a blank line come before whatever info the waypoint already had.
            wp.Info = o.PriceInfo() + Environment.NewLine + Environment.NewLine + wp.Info;
            MarkStyle.CopyStyleToMark(wp);
            return DbHelper.NewMarkEx(wp);
        }


        /// <summary>
        /// Draworder across these styles: labels 30000, cheap 20012, expensive 20011, default icon
        /// 20010, closed 20000.
        /// </summary>
        public static SingleStyle LabelStyle { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new SingleStyle()
        {
            Color = HelperX.Rgb2Color(0, 0, 0),
            Color2 = HelperX.Rgb2Color(255, 255, 255),
            Size = 11f,
            Flagstyle = 2,
            Draworder = 30000
        };

        public static SingleStyle IconStyle { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new SingleStyle()
        {
            Color = HelperX.Rgb2Color(0, 146, 218),
            Color2 = 0,
            Size = 20f,
            Flagstyle = 3,
            ImageSrc = "police-station",
            Draworder = 20010
        };


        /// <summary>
        /// Green variant that SortPrices assigns to the cheapest price; the other icon styles use
        /// the same size, flag style and image.
        /// </summary>
        public static SingleStyle IconStyleCheap { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new SingleStyle()
        {
            Color = HelperX.Rgb2Color(0, 200, 0),
            Color2 = HelperX.Rgb2Color(255, 255, 255),
            Size = 20f,
            Flagstyle = 3,
            ImageSrc = "police-station",
            Draworder = 20012
        };


        /// <summary>
        /// Red variant that SortPrices assigns to the most expensive price.
        /// </summary>
        public static SingleStyle IconStyleExpensive { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new SingleStyle()
        {
            Color = HelperX.Rgb2Color(200, 0, 0),
            Color2 = HelperX.Rgb2Color(255, 255, 255),
            Size = 20f,
            Flagstyle = 3,
            ImageSrc = "police-station",
            Draworder = 20011
        };


        /// <summary>
        /// Pale-blue variant with no second colour.
        /// </summary>
        public static SingleStyle IconStyleClosed { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new SingleStyle()
        {
            Color = HelperX.Rgb2Color(114, 184, 216),
            Color2 = 0,
            Size = 20f,
            Flagstyle = 3,
            ImageSrc = "police-station",
            Draworder = 20000
        };
    }
}
