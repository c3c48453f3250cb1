/*
 * Formats and parses geographic coordinates through one interchangeable coordinate system held in
 * a static field, which Init chooses from a settings enum. Display goes through ToStringCoo,
 * ToStringLat and ToStringLon, which hand off to the current system's ToString1. Parsing goes
 * through the static TryParse, which tries the current system first and then fallback parsers that
 * are created on first use. Every text parser runs its input through ParseNumbers, which pulls
 * signed decimal numbers out of free text, and then tells formats apart by how many numbers it
 * found. The degree formatters read two shared static flags that switch between short,
 * international and default layouts.
 */
using LanraVia.Maps.Projection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LanraVia.Geo
{
    public class Coordinatesystems
    {

        public enum eUnit { Degree, Meter, Gon }


        /// <summary>
        /// Starts as decimal degrees, so formatting and parsing work even before Init runs.
        /// </summary>
        private static ICoordinatesystem _current = new DDDDD(null);
        public static ICoordinatesystem Current { [MethodImpl(MethodImplOptions.NoInlining)] get { return _current; } }

        /// <summary>
        /// A fixed culture makes number parsing independent of the machine locale; ParseNumbers
        /// turns both '.' and ',' into this culture's decimal separator before ParseAdd converts
        /// the text.
        /// </summary>
        static CultureInfo ci = new CultureInfo("en-US");

        /// <summary>
        /// Fallback parsers used only by the static TryParse; each is created on first need and
        /// then reused.
        /// </summary>
        private static ICoordinatesystem _dddddParser;
        private static ICoordinatesystem _ddmmmParser;
        private static ICoordinatesystem _ddmmssParser;
        private static ICoordinatesystem _utmParser;


        /// <summary>
        /// Replaces the current system with a fresh instance for the chosen enum value. For French,
        /// Metergrid and MGRS, and for any value without a case, the previous system stays in
        /// place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init(Units.eCoordinatesystem current_coordinatesystem)
        {

            switch (current_coordinatesystem)
            {
                case Units.eCoordinatesystem.DDDDD:
                    _current = new DDDDD(null);
                    break;
                case Units.eCoordinatesystem.DDMMM:
                    _current = new DDMMM(null);
                    break;
                case Units.eCoordinatesystem.DDMMSS:
                    _current = new DDMMSS(null);
                    break;
                case Units.eCoordinatesystem.UTM:
                    _current = new UTM(null);
                    break;
                case Units.eCoordinatesystem.CH1903:
                    _current = new CH1903();
                    break;
                case Units.eCoordinatesystem.GaussKrueger3:
                    _current = new GaussKrueger();
                    break;
                case Units.eCoordinatesystem.AustriaM28:
                    _current = new AustriaM28();
                    break;
                case Units.eCoordinatesystem.AustriaM31:
                    _current = new AustriaM31();
                    break;
                case Units.eCoordinatesystem.AustriaM34:
                    _current = new AustriaM34();
                    break;
                case Units.eCoordinatesystem.NZ:
                    // Builds a projected metric system from a Proj4 parameter string, a prefix
                    // that is written before output and stripped on parse, a tooltip and a display
                    // name, in the order the MeterProj4 constructor takes them.
                    _current = new Coordinatesystems.MeterProj4
         (
         "+proj=lcc +lat_1=47.5 +lat_2=47.5 +lat_0=44 +lon_0=3 +x_0=700000 +y_0=6600000 +datum=RGF93a +towgs84=-168,-60,320,0,0,0,0 +units=m "
 , "L93:"
 , "ETRF2000 L93 [m E/N]"
 , "Lambert-93"
         );
                    break;
                case Units.eCoordinatesystem.French:
                case Units.eCoordinatesystem.Metergrid:
                case Units.eCoordinatesystem.MGRS:
                    break;
            }
        }

        /// <summary>
        /// Returns an empty string for a coordinate that Coordinate.IsCoordinateOk rejects. Pixel
        /// coordinates bypass the coordinate system and print as "longitude,latitude" with one
        /// decimal each, so 12.34 and 56.78 give "12.3,56.8". Every other coordinate goes to the
        /// current system with a tab between its parts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringCoo(Coordinate coo)
        {
            if (!Coordinate.IsCoordinateOk(coo)) return "";

            if (coo.Unit == Units.eUnits.CoordinatePixel)
                return string.Format("{0},{1}", coo.Longitude.ToString("0.0"), coo.Latitude.ToString("0.0"));


            if (_current != null)
                return _current.ToString1(coo, "\t");

            return "";
        }
        /// <summary>
        /// Formats a latitude on its own by pairing it with longitude 0, formatting the pair with a
        /// tab separator and keeping the text before the first tab.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringLat(double lat)
        {
            char trenner = '\t';

            Coordinate co = new Coordinate(lat, 0.0);
            return _current.ToString1(co, trenner.ToString()).Split(trenner).FirstOrDefault();

        }
        /// <summary>
        /// Mirrors ToStringLat: pairs the longitude with latitude 0 and keeps the text after the
        /// last tab.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToStringLon(double lon)
        {
            char trenner = '\t';
            Coordinate co = new Coordinate(0.0, lon);
            return _current.ToString1(co, trenner.ToString()).Split(trenner).LastOrDefault();
        }

        /// <summary>
        /// Shared layout flags read by every degree formatter; when Parent_ShortForm is set, it
        /// overrides Parent_Settings_FormatInternational.
        /// </summary>
        internal static bool Parent_Settings_FormatInternational;
        internal static bool Parent_ShortForm;



        /// <summary>
        /// Chooses the letter from the sign alone, so zero counts as Units.LetterN or
        /// Units.LetterO. The formatters pass in the signed value but print only its magnitude.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string HemisLetter(double value, Units.eLatLon latorlon)
        {
            switch (latorlon)
            {
                case Units.eLatLon.eLat:

                    return value < 0 ? Units.LetterS : Units.LetterN;

                case Units.eLatLon.eLon:
                    return value < 0 ? Units.LetterW : Units.LetterO;

                default:
                    return "";
            }

        }


        /// <summary>
        /// Scans the text one character at a time and collects each run of digits as a number. '.'
        /// and ',' both act as the decimal point, but only after a digit. A '-' flushes any pending
        /// number and makes the next one negative, and any other character ends the current number
        /// and resets the sign. Example: "N 47° 30,5' E 8° 15'" yields 47, 30.5, 8 and 15. Null or
        /// empty input gives an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<double> ParseNumbers(string value)
        {
            List<double> numbers = new List<double>();

            if (!string.IsNullOrEmpty(value))
            {
                string ziffer = "";
                int plusminus = 1;

                int idxN = value.IndexOf(ci.NumberFormat.NumberDecimalSeparator);
                int idxC = value.IndexOf(ci.NumberFormat.CurrencyDecimalSeparator);

                // When both separators occur after the first character, currency separators become
                // number separators, so the text carries a single decimal symbol.
                if ((idxN > 0) & (idxC > 0))
                {
                    value = value.Replace(ci.NumberFormat.CurrencyDecimalSeparator, ci.NumberFormat.NumberDecimalSeparator);
                }


                string tmp = value.ToLower();
                for (int i = 0; i < tmp.Length; i++)
                {
                    char c = tmp[i];

                    switch (c)
                    {
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                            ziffer += c;
                            break;

                        case '.':
                        case ',':

                            // A separator with no digits before it, as in ". 5", is dropped
                            // instead of starting a number.
                            if (string.IsNullOrEmpty(ziffer)) continue;

                            ziffer += ci.NumberFormat.NumberDecimalSeparator;

                            break;

                        case '-':

                            // A '-' inside a digit run, as in "12-5", closes 12 as its own number
                            // before the minus applies to 5.
                            if (!string.IsNullOrEmpty(ziffer))
                            {
                                ParseAdd(ziffer, plusminus, ref numbers);
                                ziffer = "";
                            }

                            // The sign is set here and cleared only after a number has been
                            // flushed, so in "- 5" the minus survives the space and the result is
                            // -5.
                            plusminus = -1;
                            break;


                        default:
                            if (!string.IsNullOrEmpty(ziffer))
                            {
                                ParseAdd(ziffer, plusminus, ref numbers);
                                plusminus = 1;
                                ziffer = "";
                            }
                            break;

                    }
                }


                // Flushes the last number when the text ends in a digit or a separator.
                if (!string.IsNullOrEmpty(ziffer))
                {
                    ParseAdd(ziffer, plusminus, ref numbers);
                }

            }
            return numbers;
        }



        /// <summary>
        /// Returns true with 0 for null or empty text and true with the value when exactly one
        /// number is found. It returns false otherwise and leaves number unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ParseSingleNumbers(string value, ref double number)
        {
            if (string.IsNullOrEmpty(value))
            {
                number = 0;
                return true;
            }

            List<double> numbers = ParseNumbers(value);
            if (numbers.Count() == 1)
            {
                number = numbers[0];
                return true;
            }

            return false;

        }
        /// <summary>
        /// Converts one digit run using the fixed culture; if double.TryParse fails, the value
        /// stays 0. A negative zero is replaced by a tiny negative value so the sign survives. For
        /// example, "-0 30 8 15" gives -1e-11 as the first number, which makes DDMMM.TryParse
        /// return latitude -0.5 instead of +0.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseAdd(string s, int plusminus, ref List<double> ParseNumbers)
        {
            double value = 0.0;
            double.TryParse(s, NumberStyles.Any, ci, out value);

            value *= plusminus;

            if ((value == 0.0) & (plusminus < 0))
            {
                value = -0.00000000001;
            }


            ParseNumbers.Add(value);
        }

        /// <summary>
        /// Resets coo to Coordinate.Empty, then tries the current system, followed by the fallbacks
        /// for decimal degrees, degrees-minutes, degrees-minutes-seconds and UTM in that order, and
        /// returns at the first success. The fallbacks are told apart by how many numbers they
        /// need: 2, 4, 6 and 3. Any exception thrown during the attempt ends it with false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParse(string value, ref Coordinate coo)
        {
            try
            {
                coo = Coordinate.Empty;

                if (string.IsNullOrEmpty(value)) return false;

                if (_current != null)
                    if (_current.TryParse(value, ref coo)) return true;

                if (_dddddParser == null) _dddddParser = new DDDDD(null);
                if (_dddddParser.TryParse(value, ref coo)) return true;

                if (_ddmmmParser == null) _ddmmmParser = new DDMMM(null);
                if (_ddmmmParser.TryParse(value, ref coo)) return true;

                if (_ddmmssParser == null) _ddmmssParser = new DDMMSS(null);
                if (_ddmmssParser.TryParse(value, ref coo)) return true;

                if (_utmParser == null) _utmParser = new UTM(null);
                if (_utmParser.TryParse(value, ref coo)) return true;

            }
            catch (Exception)
            {
            }



            return false;
        }
        /// <summary>
        /// Contract shared by the coordinate systems: ToString1 writes a coordinate with a
        /// caller-given separator between its parts, TryParse fills a coordinate from text and
        /// reports success, and Unit, GridSíze and Proj4 describe the system.
        /// </summary>
        public interface ICoordinatesystem
        {


            string ToString1(Coordinate coo, string trenner);

            string ToolTipCoordinate { get; }

            bool TryParse(string value, ref Coordinate coo);



            eUnit Unit { get; }
            List<double> GridSíze { get; }

            Proj4 Proj4 { get; }
        }


        public class DDDDD : ICoordinatesystem
        {
            public Proj4 Proj4 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }


            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return Units.eCoordinatesystem.DDDDD.ToString();
            }




            private Units Parent;
            /// <summary>
            /// Grid spacings in degrees, ascending, returned unchanged through GridSíze.
            /// </summary>
            private readonly List<double> _Gridsize = new List<double> { 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 45 };


            [MethodImpl(MethodImplOptions.NoInlining)]
            public DDDDD(Units _parent)
            {
                Parent = _parent;
            }



            /// <summary>
            /// Normalizes the value with HelperX.Fix180, then prints the hemisphere letter, a
            /// space, the unsigned degrees and Units.Degree. Short form uses the default number
            /// format. The international layout gives latitude at least one integer digit and
            /// longitude three; the default layout pads to two digits, and all of these non-short
            /// layouts print eight decimals. Example: an international longitude of -8.25 prints
            /// Units.LetterW, then " 008.25000000", then Units.Degree.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private string FormatDegree(double value, Units.eLatLon IsLatOrLon)
            {
                HelperX.Fix180(ref value);
                double d = System.Math.Abs(value);
                string degreeFormat = null;

                if (Coordinatesystems.Parent_ShortForm)
                {
                    degreeFormat = "";
                }
                else
                {
                    if ((Coordinatesystems.Parent_Settings_FormatInternational) & (IsLatOrLon == Units.eLatLon.eLat))
                    {
                        degreeFormat = "0.00000000";
                    }
                    else if ((Coordinatesystems.Parent_Settings_FormatInternational) & (IsLatOrLon == Units.eLatLon.eLon))
                    {
                        degreeFormat = "000.00000000";
                    }
                    else
                    {
                        degreeFormat = "00.00000000";
                    }
                }
                return HemisLetter(value, IsLatOrLon) + " " + d.ToString(degreeFormat) + Units.Degree;

            }

            /// <summary>
            /// Needs exactly two numbers, latitude then longitude. The sign comes from a negative
            /// number or from an "S" or "W" anywhere in the text, so "N 47.5 W 8.25" gives 47.5 and
            /// -8.25. Results outside ±90 or ±180 make the method return false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryParse(string value, ref Coordinate coo)
            {
                List<double> numbers = ParseNumbers(value);
                if (numbers.Count == 2)
                {
                    coo.Latitude = Math.Abs(numbers[0]);
                    coo.Longitude = Math.Abs(numbers[1]);

                    if (numbers[0] < 0 || value.ContainsCaseInvariant("S")) coo.Latitude = -coo.Latitude;
                    if (numbers[1] < 0 || value.ContainsCaseInvariant("W")) coo.Longitude = -coo.Longitude;

                    if (!HelperX.IsBetween(coo.Latitude, -90, 90) || !HelperX.IsBetween(coo.Longitude, -180, 180)) return false;



                    return true;
                }
                return false;
            }


            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ToString1(Coordinate coo, string trenner)
            {

                // A null coordinate yields an empty string instead of an exception.
                if (coo == null) return string.Empty;

                return FormatDegree(coo.Latitude, Units.eLatLon.eLat) + trenner + FormatDegree(coo.Longitude, Units.eLatLon.eLon);
            }

            public List<double> GridSíze { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Gridsize; } }


            public eUnit Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return eUnit.Degree; } }
            public string ToolTipCoordinate { [MethodImpl(MethodImplOptions.NoInlining)] get { return "1 ° = 1,18 Mio cm"; } }
        }

        internal class DDMMM : ICoordinatesystem
        {
            public Proj4 Proj4 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }


            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return Units.eCoordinatesystem.DDMMM.ToString();
            }

            private Units Parent;
            private readonly List<double> _Gridsize = new List<double> { 0, 0, 0.005, 0, 0, 0.05, 0, 0, 0.5, 1, 2, 5, 10, 20, 45 };

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal DDMMM(Units _parent)
            {
                Parent = _parent;
            }




            /// <summary>
            /// Splits the magnitude into whole degrees and minutes rounded to three decimals,
            /// carrying a full 60 into the degrees. For 47.99999999, the 59.9999994 minutes round
            /// to 60.000, so it prints 48° and 0 minutes. In short form, minutes appear only when
            /// nonzero; in the other layouts they always follow with the chosen padding.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private string FormatDegree(double value, Units.eLatLon IsLatOrLon)
            {
                string sout = null;
                double d = System.Math.Abs(value);
                double m = 0;

                string degreeFormat = null;
                string minuteFormat = null;
                m = System.Math.Round((d - (System.Math.Floor(d))) * 60, 3);
                if (m >= 60)
                {
                    m = 0;
                    d += 1;
                }
                if (Coordinatesystems.Parent_ShortForm)
                {
                    degreeFormat = "0";
                    minuteFormat = "";
                }
                else
                {
                    if ((Coordinatesystems.Parent_Settings_FormatInternational) & (IsLatOrLon == Units.eLatLon.eLat))
                    {
                        degreeFormat = "00";
                        minuteFormat = "00.000000";
                    }
                    else if ((Coordinatesystems.Parent_Settings_FormatInternational) & (IsLatOrLon == Units.eLatLon.eLon))
                    {
                        degreeFormat = "000";
                        minuteFormat = "00.000000";
                    }
                    else
                    {
                        degreeFormat = "0";
                        minuteFormat = "0.000000";
                    }
                }
                sout = HemisLetter(value, IsLatOrLon) + " " + System.Math.Floor(d).ToString(degreeFormat) + Units.Degree;
                if (m > 0 || !Coordinatesystems.Parent_ShortForm)
                {
                    sout = sout + " " + m.ToString(minuteFormat) + "'";
                }
                return sout;

            }
            /// <summary>
            /// Needs four numbers: latitude degrees and minutes, then longitude degrees and
            /// minutes, so "N 47 30 E 8 15" gives 47.5 and 8.25. Only the degree numbers and the
            /// letters S and W set the sign, and the same range check as for decimal degrees
            /// applies.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryParse(string value, ref Coordinate coo)
            {
                List<double> numbers = ParseNumbers(value);
                if (numbers.Count == 4)
                {
                    coo.Latitude = Math.Abs(numbers[0]) + numbers[1] / 60d;
                    coo.Longitude = Math.Abs(numbers[2]) + numbers[3] / 60d;

                    if (numbers[0] < 0 || value.ContainsCaseInvariant("S")) coo.Latitude = -coo.Latitude;
                    if (numbers[2] < 0 || value.ContainsCaseInvariant("W")) coo.Longitude = -coo.Longitude;

                    if (!HelperX.IsBetween(coo.Latitude, -90, 90) || !HelperX.IsBetween(coo.Longitude, -180, 180)) return false;



                    return true;
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ToString1(Coordinate coo, string trenner)
            {
                return FormatDegree(coo.Latitude, Units.eLatLon.eLat) + trenner + FormatDegree(coo.Longitude, Units.eLatLon.eLon);
            }

            public List<double> GridSíze { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Gridsize; } }


            public eUnit Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return eUnit.Degree; } }
            public string ToolTipCoordinate { [MethodImpl(MethodImplOptions.NoInlining)] get { return "1 ° = 1,18 Mio cm"; } }
        }

        internal class DDMMSS : ICoordinatesystem
        {
            public Proj4 Proj4 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }



            [MethodImpl(MethodImplOptions.NoInlining)]
            internal DDMMSS(Units _parent)
            {
                Parent = _parent;
            }


            private readonly List<double> _Gridsize = new List<double> { 0, 0, 0, 0, 0, 0, 0, 0, 0.05, 0, 0, 0.5, 1, 2, 5, 10, 20, 45 };


            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return Units.eCoordinatesystem.DDMMSS.ToString();
            }


            private Units Parent;


            /// <summary>
            /// Splits the magnitude into degrees, minutes and seconds, rounds only the seconds to
            /// one decimal and can carry upward twice. For 8.999999, the 59.99994 minutes leave
            /// 59.9964 seconds, which round to 60.0. Seconds then reset to 0, minutes reach
            /// 60.99994 and also reset, and the whole degrees print as 9. In short form, minutes
            /// appear only when nonzero, and seconds appear only together with minutes and when
            /// nonzero.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private string FormatDegree(double value, Units.eLatLon IsLatOrLon)
            {
                string sout = null;
                double dd = System.Math.Abs(value);
                double mm = 0;
                double ss = 0;

                string degreeFormat = null;
                string minuteFormat = null;
                string secondFormat = null;
                mm = (dd - (System.Math.Floor(dd))) * 60;
                if (mm >= 60)
                {
                    mm = 0;
                    dd += 1;
                }
                ss = System.Math.Round((mm - System.Math.Floor(mm)) * 60, 1);
                if (ss >= 60)
                {
                    ss = 0;
                    mm += 1;
                }
                if (mm >= 60)
                {
                    mm = 0;
                    dd += 1;
                }
                if (Coordinatesystems.Parent_ShortForm)
                {
                    degreeFormat = "0";
                    minuteFormat = "0";
                    secondFormat = "";
                }
                else
                {
                    if ((Coordinatesystems.Parent_Settings_FormatInternational) & (IsLatOrLon == Units.eLatLon.eLat))
                    {
                        degreeFormat = "00";
                        minuteFormat = "00";
                        secondFormat = "0.00";
                    }
                    else if ((Coordinatesystems.Parent_Settings_FormatInternational) & (IsLatOrLon == Units.eLatLon.eLon))
                    {
                        degreeFormat = "000";
                        minuteFormat = "00";
                        secondFormat = "0.00";
                    }
                    else
                    {
                        degreeFormat = "0";
                        minuteFormat = "0";
                        secondFormat = "0.0";
                    }
                }
                sout = HemisLetter(value, IsLatOrLon) + " " + System.Math.Floor(dd).ToString(degreeFormat) + Units.Degree;
                if (mm > 0 || !Coordinatesystems.Parent_ShortForm)
                {
                    sout = sout + " " + System.Math.Floor(mm).ToString(minuteFormat) + "'";
                    if (ss > 0 || !Coordinatesystems.Parent_ShortForm)
                    {
                        sout = sout + " " + ss.ToString(secondFormat) + @"""";
                    }
                }
                return sout;

            }
            /// <summary>
            /// Needs six numbers: degrees, minutes and seconds for latitude, then the same for
            /// longitude. "N 47 30 36 E 8 15 0" gives 47.51 and 8.25, and signs and range checks
            /// work as in the other degree parsers.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryParse(string value, ref Coordinate coo)
            {
                List<double> numbers = ParseNumbers(value);
                if (numbers.Count == 6)
                {
                    coo.Latitude = Math.Abs(numbers[0]) + numbers[1] / 60d + numbers[2] / 3600d;
                    coo.Longitude = Math.Abs(numbers[3]) + numbers[4] / 60d + numbers[5] / 3600d;

                    if (numbers[0] < 0 || value.ContainsCaseInvariant("S")) coo.Latitude = -coo.Latitude;
                    if (numbers[3] < 0 || value.ContainsCaseInvariant("W")) coo.Longitude = -coo.Longitude;

                    if (!HelperX.IsBetween(coo.Latitude, -90, 90) || !HelperX.IsBetween(coo.Longitude, -180, 180)) return false;
                    return true;
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ToString1(Coordinate coo, string trenner)
            {
                return FormatDegree(coo.Latitude, Units.eLatLon.eLat) + trenner + FormatDegree(coo.Longitude, Units.eLatLon.eLon);
            }

            public List<double> GridSíze { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Gridsize; } }

            public eUnit Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return eUnit.Degree; } }
            public string ToolTipCoordinate { [MethodImpl(MethodImplOptions.NoInlining)] get { return "1 ° = 1,18 Mio cm"; } }
        }

        internal class UTM : ICoordinatesystem
        {
            public Proj4 Proj4 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

            /// <summary>
            /// These hold the result of the most recent conversion; TryParse and ToString1
            /// overwrite them, so an instance keeps only the last coordinate it handled.
            /// </summary>
            public double Northing { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            public double Easting { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            public int Zone { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            public bool Southern { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public UTM(Units parent)
            {
                _parent = parent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return Units.eCoordinatesystem.UTM.ToString();
            }

            private Units _parent;
            /// <summary>
            /// Grid spacings in meters, returned unchanged through GridSíze.
            /// </summary>
            private readonly List<double> _Gridsize = new List<double> { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000, 1000000, 2000000, 5000000 };
            /// <summary>
            /// Removes every decimal separator first, so each digit group is read as a whole
            /// number. It then expects three numbers: a zone from 1 to 60, an easting up to
            /// 1,000,000 and a northing up to 10,000,000, and any "s" in the lowercased text marks
            /// the southern hemisphere. Example: "32 N 500000 5200000" yields zone 32, easting
            /// 500000, northing 5200000, northern hemisphere.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryParse(string value, ref Coordinate coo)
            {
                value = value.Replace(ci.NumberFormat.NumberDecimalSeparator, "");
                value = value.Replace(ci.NumberFormat.CurrencyDecimalSeparator, "");
                List<double> numbers = ParseNumbers(value);

                if (numbers.Count == 3)
                {
                    if (!HelperX.IsBetween(numbers[2], 0, 10000000)) return false;
                    if (!HelperX.IsBetween(numbers[1], 0, 1000000)) return false;
                    if (!HelperX.IsBetween(numbers[0], 1, 60)) return false;

                    Northing = numbers[2];
                    Easting = numbers[1];
                    Zone = (int)(numbers[0]);
                    Southern = value.ToLower().Contains("s");
                    coo = UTM2Latlon();
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Builds a WGS84 UTM projection for the stored zone and hemisphere, keeps it in Proj4
            /// and converts the stored easting and northing back to latitude and longitude.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private Coordinate UTM2Latlon()
            {
                string PP = string.Format("+proj=utm +zone={0} {1} +datum=WGS84", Zone.ToString(), Southern ? "+south" : "");
                Proj4 = Proj4.CreateProj4(PP);
                return Proj4.XY2LatLon(Easting, Northing);
            }

            /// <summary>
            /// Wraps the longitude by one turn when it lies outside ±180, then derives the
            /// six-degree zone: longitude 8.25 gives floor(188.25 / 6) + 1 = 32. The hemisphere
            /// follows the latitude's sign, and the projected x and y become Easting and Northing.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void LatLon2UTM(Coordinate wgs84coo)
            {

                if (wgs84coo.Longitude < -180)
                {
                    wgs84coo.Longitude += 360;
                }

                if (wgs84coo.Longitude > 180)
                {
                    wgs84coo.Longitude -= 360;
                }
                Zone = (int)((Math.Floor((wgs84coo.Longitude + 180f) / 6f) + 1));
                Southern = wgs84coo.Latitude < 0;
                string PP = string.Format("+proj=utm +zone={0} {1} +datum=WGS84", Zone.ToString(), Southern ? "+south" : "");
                Proj4 = Proj4.CreateProj4(PP);

                double x;
                double y;
                Proj4.LatLon2XY(wgs84coo.Latitude, wgs84coo.Longitude, out x, out y);
                Easting = x;
                Northing = y;
            }

            /// <summary>
            /// Converts first, so that Zone, Southern, Easting and Northing describe coo. It then
            /// joins the zone, N or S, the easting and the northing, with two decimals on both
            /// values. The two separators before the northing leave an empty field between them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ToString1(Coordinate coo, string trenner)
            {

                LatLon2UTM(coo);

                return Zone.ToString("0") + trenner + (Southern ? "S" : "N") + trenner + this.Easting.ToString("0.00") + trenner + trenner + this.Northing.ToString("0.00");
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void UTM2LatLon(ref Coordinate coo)
            {
            }

            public List<double> GridSíze { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Gridsize; } }


            public eUnit Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return eUnit.Meter; } }

            public string ToolTipCoordinate { [MethodImpl(MethodImplOptions.NoInlining)] get { return "WGS 84/IUGG 19, North/East [m]"; } }
        }

        /// <summary>
        /// Wraps one Proj4 definition fixed at construction. Output is the prefix followed by the
        /// projected x and y rounded to integers, and parsing strips the same prefix before reading
        /// the two numbers.
        /// </summary>
        public class MeterProj4 : ICoordinatesystem
        {
            public Proj4 Proj4 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }


            private readonly string _prefix;


            [MethodImpl(MethodImplOptions.NoInlining)]
            public MeterProj4(string proj4params, string prefix, string tooltip, string name)
            {
                Proj4 = Proj4.CreateProj4(proj4params);
                _prefix = prefix;
                _name = name;
                ToolTipCoordinate = tooltip;
            }

            private string _name;

            private readonly List<double> _Gridsize = new List<double> { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000, 1000000, 2000000, 5000000 };


            public string ToolTipCoordinate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

            public eUnit Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return eUnit.Meter; } }



            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return _name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ToString1(Coordinate coo, string trenner)
            {

                double x;
                double y;
                Proj4.LatLon2XY(coo.Latitude, coo.Longitude, out x, out y);


                // Trim removes the leading space that would remain when the prefix is empty.
                return string.Format("{0} {1} {2}", _prefix, x.ToString("0"), y.ToString("0")).Trim();
            }

            /// <summary>
            /// Removes the decimal separators and the prefix before parsing, so digits inside a
            /// prefix such as "L93:" are not read as numbers. Exactly two numbers, x then y, are
            /// projected back to latitude and longitude, with no range check on the result.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool TryParse(string value, ref Coordinate coo)
            {
                value = value.Replace(ci.NumberFormat.NumberDecimalSeparator, "");
                value = value.Replace(ci.NumberFormat.CurrencyDecimalSeparator, "");
                value = value.Replace(_prefix, "");
                value = value.Trim();
                List<double> numbers = ParseNumbers(value);

                if (numbers.Count == 2)
                {

                    Coordinate k2 = Proj4.XY2LatLon(numbers[0], numbers[1]);
                    coo.Latitude = k2.Latitude;
                    coo.Longitude = k2.Longitude;
                    return true;
                }
                return false;

            }

            public List<double> GridSíze { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Gridsize; } }
        }

    }
}
