/*
 * Computes rise and set times for the moon, the sun and a twilight threshold at a given latitude,
 * longitude, date and time-zone offset, along with the moon's age and phase text, and formats the
 * results with localized labels. Both public entry points go through calc_rise_set, which scans
 * the local day in two-hour windows. In each window, sinalt gives the object's altitude from the
 * moon or sun position routines and lmst, quad fits a parabola to three samples, and its roots in
 * the window become rise or set hours. Labels come from '|'-separated resource strings read by
 * index, so their order must match the indices used here.
 */
using System;

namespace LanraVia.Geo
{
    /// <summary>
    /// Every member is static, and the only shared value is the deg2rad constant, so calls share no
    /// state.
    /// </summary>
    public class SunMonnRiseSet
    {
        /// <summary>
        /// These values are cast to int and passed as iobj, which indexes h0, the label array and
        /// the phase branches; renumbering them changes which threshold and labels are used.
        /// </summary>
        public enum SolarObject
        {
            Moon = 1,
            Sun = 2,
            Dawn = 3
        }

        /// <summary>
        /// Age is filled only for the Moon case; Full holds an HTML-like fragment built from
        /// localized labels.
        /// </summary>
        public class RiseSetResult
        {
            public DateTime Rise { get; set; }
            public DateTime Set { get; set; }
            public double Age { get; set; }
            public string Full { get; set; }
            public string ImageUrl { get; set; }
        }

        /// <summary>
        /// Runs one calc_rise_set pass for the chosen object and uses its ref outputs rather than
        /// its returned string. oRise and oSet start as default DateTime values, and calc_rise_set
        /// leaves them unchanged when it finds no crossing, so those cases format the default time.
        /// </summary>
        public static RiseSetResult CalcAstro(SolarObject whichObject, double wlat, double wlon, DateTime whichDate,
            double whichTimeZone)
        {
            DateTime oRise = new DateTime();
            DateTime oSet = new DateTime();
            double moonAge = 0;
            string mmExtraInfo = "";

            //1 - Moon, 2 - Sun, 3 - Dawn
            calc_rise_set((int) whichObject, wlat, wlon, whichDate, whichTimeZone, ref oRise, ref oSet, ref moonAge,
                ref mmExtraInfo);
            RiseSetResult ret = new RiseSetResult();
            // Only index 2 of this array is read here, in the Dawn branch.
            string[] rsAstroMoonSun = Localization.AppResources.AstroSunMoon.Split('|');
            string[] dateAstroTimes = Localization.AppResources.AstroTimes.Split('|');
            switch (whichObject)
            {
                case SolarObject.Moon:
                    // Rise, set and age lines use AstroTimes labels 0, 1 and 4, and the phase text
                    // comes back through mmExtraInfo.
                    ret.Full = string.Format(@"<i><b>{0}:</b> {1}</i>", oRise.ToString(Units.DEFAULT_SHORT_TIME),
                                   dateAstroTimes[0]) +
                               string.Format(@"<i><b>{0}:</b> {1}</i>", oSet.ToString(Units.DEFAULT_SHORT_TIME),
                                   dateAstroTimes[1]) +
                               string.Format(@"<i><b>{0}</b>:</i> {1} <i>({2})</i>", moonAge.ToString(Units.DEFAULT_SHORT_NUMBER),
                                   dateAstroTimes[4], mmExtraInfo);
                    ret.Age = moonAge;
                    // The image name uses the rounded age, so an age of 12.6 gives "moonph13.png".
                    ret.ImageUrl = "lanravia|weather|moonph" + ((int) Math.Round(moonAge, 0)).ToString() + ".png";
                    break;
                case SolarObject.Sun:
                    // Day length is set minus rise. Both times share the same fixed base date in
                    // calc_rise_set, so the difference is just the gap between the two hour
                    // values.
                    ret.Full = string.Format(@"<i><b>{0}:</b> {1}</i>", oRise.ToString(Units.DEFAULT_SHORT_TIME),
                                   dateAstroTimes[0]) +
                               string.Format(@"<i><b>{0}:</b> {1}</i>", oSet.ToString(Units.DEFAULT_SHORT_TIME),
                                   dateAstroTimes[1]) +
                               string.Format(@"<i><b>{0}</b>: {1}</i>", Units.ToStringDuration((oSet - oRise).TotalSeconds, true),
                                   dateAstroTimes[5]);
                    ret.ImageUrl = "lanravia|weather|sun.png";
                    break;
                case SolarObject.Dawn:
                    // Dawn uses AstroTimes labels 2 and 3 for the two threshold crossings, below a
                    // heading taken from AstroSunMoon index 2.
                    ret.Full = string.Format(@"<i>{0}</i>", rsAstroMoonSun[2]) +
                               string.Format(@"<i><b>{0}:</b> {1}</i>", oRise.ToString(Units.DEFAULT_SHORT_TIME),
                                   dateAstroTimes[2]) +
                               string.Format(@"<i><b>{0}</b>: {1}</i>", oSet.ToString(Units.DEFAULT_SHORT_TIME),
                                   dateAstroTimes[3]);
                    ret.ImageUrl = "lanravia|weather|dawn.png";
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Builds a date header and then one text line each for twilight, sun and moon, in that
        /// order. Each calc_rise_set call overwrites the shared ref variables, and only the
        /// returned strings are used.
        /// </summary>
        public static string CalcSunMoon(double wlat, double wlon, DateTime whichDate, double whichTimeZone)
        {
            DateTime oRise = new DateTime();
            DateTime oSet = new DateTime();
            double moonAge = 0;
            string mmExtraInfo = "";
            // A "+" is added only for positive offsets, because negative offsets already carry
            // their own minus sign from ToString.
            return (whichDate.ToString(Localization.AppResources.DateShort) + whichDate.ToString("ddd.") +
                    @" UTC" + (whichTimeZone > 0 ? "+" : "") + whichTimeZone.ToString(Units.DEFAULT_SHORT_NUMBER) + "<BR>") +
                   calc_rise_set(3, wlat, wlon, whichDate, whichTimeZone, ref oRise, ref oSet, ref moonAge,
                       ref mmExtraInfo) + "<BR>" +
                   calc_rise_set(2, wlat, wlon, whichDate, whichTimeZone, ref oRise, ref oSet, ref moonAge,
                       ref mmExtraInfo) + "<BR>" +
                   calc_rise_set(1, wlat, wlon, whichDate, whichTimeZone, ref oRise, ref oSet, ref moonAge,
                       ref mmExtraInfo) + "<BR>";
        }

        #region Private3

        /// <summary>
        /// Samples sin(altitude) minus a threshold at each hour from 0 to 24 of the local day, in
        /// overlapping three-point windows. It stores the first rise and set hours it finds and
        /// returns a labelled text line. Rise and set are written to the ref outputs only when
        /// found, and moon age and phase text are written only for iobj 1.
        /// </summary>
        private static string calc_rise_set(int iobj, double glat, double glong, DateTime whichDate, double zone,
            ref DateTime retTimeRise, ref DateTime retTimeSet, ref double retMoonAge, ref string retExtraInfo)
        {
            //c     iobj          indicates object: 1 for moon, 2 for sun, 3 for astro. twilight.
            //c     glong,glat    geographic longitude, latitude (deg)
            //c     zone          time zone number: 0 for universal time

            //              ******* results *******
            //      rise, set times in local time
            //-------------------------------------------------------------
            int month, mday;
            int year;
            // Only indices 1 to 3 are filled, so iobj must be 1, 2 or 3.
            double[] h0 = new double[4];

            int nz;

            double cphi, sphi, ym, y0, yp, xe, ye, z1, z2, tr, ts;
            double mjd0, rtime;
            int ialts,
                rise,
                set;

            string retStr = null;
            string[] rsAstroMoonSun = Localization.AppResources.AstroSunMoon.Split('|');

            //!--------------------- ... get the date
            year = whichDate.Year;
            month = whichDate.Month;
            mday = whichDate.Day;

            // lmst subtracts glong/15 hours, so negating here makes a positive input longitude add
            // to sidereal time.
            glong = -glong;
            zone = zone / 24; // convert to days
            // zone is now in days, so mjd0 is local midnight expressed in universal time; a zone
            // of +2 moves it 2/24 day earlier.
            mjd0 = mjd(year, month, mday, 0) - zone;

            // ------------------------------- ... the coeff's are rotation matrix elements
            cphi = cn(glat);
            sphi = sn(glat);

            // Altitude thresholds in degrees for moon, sun and twilight, stored as sines so they
            // can be subtracted from sinalt's result.
            h0[1] = sn(0.13333334028720856);
            h0[2] = sn(-0.8333333134651184);
            h0[3] = sn(-12.0);

            //Make sure all rapid-fire vars are initialized
            tr = 0;
            ts = 0;
            rise = 0;
            set = 0;

            ym = 0;
            y0 = 0;
            yp = 0;
            xe = 0;
            ye = 0;
            z1 = 0;
            z2 = 0;

            // rtime is the centre hour of the current window, whose samples lie at rtime - 1,
            // rtime and rtime + 1.
            rtime = 1.0;

            // ---------------------- .... check for always up or down
            ym = sinalt(iobj, mjd0, rtime - 1.0,
                glong, cphi, sphi);
            ym = ym - h0[iobj];
            // ialts records whether the object is above its threshold at local midnight, and is
            // used only when no crossing is found all day.
            if (ym > 0.0)
            {
                ialts = 1;
            }
            else
            {
                ialts = 0;
            }

            // Windows centred on 1, 3, ..., 23 cover hours 0 to 24 in 12 passes. The loop stops
            // after the last window or as soon as both a rise and a set are found, so later
            // crossings are ignored.
            do
            {
                ym = sinalt(iobj, mjd0, rtime - 1.0,
                           glong, cphi, sphi);
                ym = ym - h0[iobj];
                y0 = sinalt(iobj, mjd0, rtime,
                    glong, cphi, sphi);
                y0 = y0 - h0[iobj];
                yp = sinalt(iobj, mjd0, rtime + 1.0,
                    glong, cphi, sphi);
                yp = yp - h0[iobj];

                xe = 0;
                ye = 0;
                z1 = 0;
                z2 = 0;
                nz = 0;
                // Each parabola root is an offset in [-1, 1] hours from rtime.
                quad(ref ym, ref y0, ref yp, ref xe, ref ye, ref z1, ref z2, ref nz);
                // .................check on how many roots we got
                switch (nz)
                {
                    case 1:
                        {
                            // With one root, a value below the threshold at the window start means
                            // the object is climbing through it, so the root is a rise; otherwise
                            // it is a set. quad always leaves that single in-range root in z1.
                            if (ym < 0.0)
                            {
                                tr = rtime + z1;
                                rise = 1;
                            }
                            else
                            {
                                ts = rtime + z1;
                                set = 1;
                            }

                            break;
                        }
                    case 2:
                        {
                            // With two roots, a negative extremum value means the curve dips below
                            // and comes back, so the earlier root z1 is a set and the later root
                            // z2 a rise.
                            if (ye < 0.0)
                            {
                                tr = rtime + z2;
                                ts = rtime + z1;
                            }
                            else
                            {
                                tr = rtime + z1;
                                ts = rtime + z2;
                            }

                            rise = 1;
                            set = 1;
                            break;
                        }
                    case 0:
                        {
                            break;
                        }
                }

                ym = yp;
                rtime = rtime + 2.0;
            } while (!(rtime == 25.0 || rise * set == 1));

            // ---------------------- ... results
            retStr = rsAstroMoonSun[iobj - 1] + ": ";

            if (rise == 1 || set == 1)
            {
                if (rise == 1)
                {
                    // The hour value is added to a fixed base one second before midnight, and only
                    // the time of day is displayed; tr = 6.5 gives 06:29:59.
                    retTimeRise = new DateTime(1899, 12, 30, 23, 59, 59).AddDays(tr / 24.0);
                    retStr += rsAstroMoonSun[3] + " " + retTimeRise.ToString(Units.DEFAULT_SHORT_TIME);
                }
                else
                {
                    retTimeRise = new DateTime();
                    // Label 6 is used for whichever of rise or set was not found.
                    retStr += rsAstroMoonSun[6];
                }

                if (set == 1)
                {
                    retTimeSet = new DateTime(1899, 12, 30, 23, 59, 59).AddDays(ts / 24.0);
                    retStr += " " + rsAstroMoonSun[4] + " " + retTimeSet.ToString(Units.DEFAULT_SHORT_TIME);
                }
                else
                {
                    retStr += rsAstroMoonSun[6];
                }
            }
            else
            {
                // With no crossing, labels 7, 10 and 13 mark the object as above its threshold all
                // day, and labels 8, 11 and 14 mark it as below, for moon, sun and twilight.
                if (ialts == 1)
                {
                    switch (iobj)
                    {
                        case 1:
                            {
                                retStr += rsAstroMoonSun[7];
                                break;
                            }
                        case 2:
                            {
                                retStr += rsAstroMoonSun[10];
                                break;
                            }
                        case 3:
                            {
                                retStr += rsAstroMoonSun[13];
                                break;
                            }
                    }
                }
                else
                {
                    switch (iobj)
                    {
                        case 1:
                            {
                                retStr += rsAstroMoonSun[8];
                                break;
                            }
                        case 2:
                            {
                                retStr += rsAstroMoonSun[11];
                                break;
                            }
                        case 3:
                            {
                                retStr += rsAstroMoonSun[14];
                                break;
                            }
                    }
                }
            }

            if (iobj == 1)
            {
                // The age depends only on the calendar date, not on location, zone or time of day.
                retMoonAge = moon_age(year, month, mday);
                double moontmp = 0;
                string mmextra = null;
                
                var tmpMmp = Localization.AppResources.TextMoonPhases.Split('|');

                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbour, to pick a phase bin. The countdown arithmetic below uses the
                // unrounded age.
                switch (Convert.ToInt32(retMoonAge))
                {
                    case 0:
                    case 29:
                        mmextra = tmpMmp[2]; //"new moon"
                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        // For example, an age of 4.3 falls in bin 4 and reports 7 - 4.3 = 2.7
                        // days.
                        moontmp = 7 - retMoonAge;
                        mmextra = moontmp.ToString(Units.DEFAULT_SHORT_NUMBER) + tmpMmp[3] + tmpMmp[4] + " " +
                                  tmpMmp[1]; //days to 1st qtr
                        break;
                    case 7:
                        mmextra = tmpMmp[4] + tmpMmp[1]; //1st qtr
                        break;
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                        moontmp = 14 - retMoonAge;
                        mmextra = moontmp.ToString(Units.DEFAULT_SHORT_NUMBER) + tmpMmp[3] + tmpMmp[5];
                        // days to next full moon
                        break;
                    case 14:
                        mmextra = tmpMmp[5]; //"full moon"
                        break;
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                        moontmp = 22 - retMoonAge;
                        mmextra = moontmp.ToString(Units.DEFAULT_SHORT_NUMBER) + tmpMmp[3] + tmpMmp[4] + " " +
                                  tmpMmp[0]; //days to 3rd qtr
                        break;
                    case 22:
                        mmextra = tmpMmp[4] + tmpMmp[0]; //"3rd qtr"
                        break;
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                        moontmp = 29 - retMoonAge;
                        mmextra = moontmp.ToString(Units.DEFAULT_SHORT_NUMBER) + tmpMmp[3] + tmpMmp[2];
                        //days to new moon
                        break;
                }

                retExtraInfo = mmextra;
                retStr += "<BR>" + mmextra;
            }
            else
            {
                retMoonAge = 0;
            }

            return retStr;
        }

        /// <summary>
        /// Computes the sidereal-time polynomial in hours from the day part and the hour part of
        /// mjd, then converts glong from degrees to hours by dividing by 15.
        /// </summary>
        private static double lmst(double mjd, double glong)
        {
            // local mean sideral time at mjd (hours) at glong (deg)
            const double radhr = 180d / 12d;

            double t = ipart(mjd);
            double ut = (mjd - t) * 24d; // Universal time in hours

            // Julian centuries measured from MJD 51544.5.
            double coef = (t - 51544.5) / 36525;

            double tsid = 6.697374558 + 1.0027379093 * ut;

            tsid = tsid + (8640184.812866 + (0.093104 - 0.0000062 * coef) * coef) * coef / 3600;
            // fpart wraps the result into the range [0, 24) hours.
            return 24 * fpart((tsid - glong / radhr) / 24);
        }

        /// <summary>
        /// Returns the modified Julian day with h as a fraction of a day. Worked case: year 2000,
        /// month 1, day 1, h 0 gives y = 1999, m = 13, a = 4 - 19 + 499 = 484, and a result of
        /// 729635 - 679004 + 484 + 428 + 1 = 51544.
        /// </summary>
        private static double mjd(int y, int m, int d, double h)
        {
            // Convert time to modified Julian day
            double a = 0;
            // A yyyymmdd-style number is formed from the unadjusted inputs, so the calendar test
            // below sees the real month and year.
            var tst1 = (10000.0 * y + 100.0 * m) + d;

            if (y < 0)
            {
                y += 1;
            }

            // January and February count as months 13 and 14 of the previous year, so a leap day
            // falls at the end of the counted year.
            if (m <= 2)
            {
                m += 12;
                y -= 1;
            }

            // Dates at or below this yyyymmdd threshold take the Julian-calendar leap term; later
            // dates take the Gregorian century rules. Both branches use integer division on y.
            if (tst1 <= 1582.10041e04)
            {
                //gregorian calendar started Oct 15, 1582
                a = -2 + (y + 4716) / 4 - 1179;
            }
            else
            {
                a = y / 400 - y / 100 + y / 4;
            }

            return 365.0 * y - 679004 + a + ipart(30.6001 * (m + 1)) + d + h / 24;
        }

        /// <summary>
        /// Gives the moon's right ascension in hours and declination in degrees for t Julian
        /// centuries from MJD 51544.5. It uses mean elements plus sine series in arcseconds, then
        /// rotates from ecliptic to equatorial coordinates with fixed obliquity cosine and sine.
        /// </summary>
        private static void moon(double t, ref double ra, ref double dec)
        {
            double twopi = 0;
            double secrad = 0;
            double cosob = 0;
            double sinob = 0;
            double lp = 0;
            double d = 0;
            double f = 0;
            double ms = 0;
            double mm = 0;
            double ev = 0;
            double a3 = 0;
            double mmp = 0;
            double mmpp = 0;
            double l;
            double b;

            twopi = 6.283185307;
            secrad = 206264.8062; //Arc seconds per Radian
            //------------------------------------------------------------------------
            // Mean elements ... lunar equation from Royal Greenwich Observatory.
            cosob = 0.91748; //cos(Obliquity[au 28.5, mrad 399.8])
            sinob = 0.39778; //sin(Obliquity[au 28.5, mrad 399.8])
            // lp is kept as a fraction of a revolution, while d, ms, a3 and f are scaled to
            // radians.
            lp = fpart(0.606433 + 1336.855225 * t); //Mean Lon. of Moon
            d = twopi * fpart(0.374897 + 1325.552410 * t); //Mean Anomaly of Moon
            ms = twopi * fpart(0.993133 + 99.997361 * t);
            a3 = twopi * fpart(0.827361 + 1236.853086 * t);
            f = twopi * fpart(0.259086 + 1342.227825 * t);

            // Calc.s from Least Mean Squares using 300 days of JPL Ephemerides...
            l = 22640.0 * Math.Sin(d) - 4586.0 * Math.Sin(d - 2.0 * a3);
            l = l + 2370.0 * Math.Sin(2.0 * a3) + 769.0 * Math.Sin(2.0 * d);
            l = l - 668.0 * Math.Sin(ms) - 412.0 * Math.Sin(2.0 * f);
            l = l - 212.0 * Math.Sin(2.0 * d - 2.0 * a3) - 206.0 * Math.Sin(d + ms - 2.0 * a3);
            l = l + 192.0 * Math.Sin(d + 2.0 * a3) - 165.0 * Math.Sin(ms - 2.0 * a3);
            l = l - 125.0 * Math.Sin(a3) - 110.0 * Math.Sin(d + ms);
            l = l + 148.0 * Math.Sin(d - ms) - 55.0 * Math.Sin(2.0 * f - 2.0 * a3);

            mm = f + (l + 412.0 * Math.Sin(2.0 * f) + 541.0 * Math.Sin(ms)) / secrad;
            ev = f - 2.0 * a3;

            mmp = -526.0 * Math.Sin(ev) + 44.0 * Math.Sin(d + ev) - 31.0 * Math.Sin(ev - d);
            mmp = mmp - 23.0 * Math.Sin(ms + ev) + 11.0 * Math.Sin(ev - ms) - 25.0 * Math.Sin(f - 2.0 * d);
            mmp = mmp + 21.0 * Math.Sin(f - d);

            // l is in arcseconds, and 1296e3 is the number of arcseconds in a full turn, so this
            // adds the series to the mean longitude and wraps the sum into one revolution in
            // radians.
            mmpp = twopi * fpart(lp + l / 1296e3);
            b = (18520.0 * Math.Sin(mm) + mmp) / secrad; // Ecliptic / Geocentric Latitude

            double cosb = Math.Cos(b);

            //------------------------------------------------------------------------
            // Transform Moon's position from mean ecliptic to right ascension / dec'n
            double xg = cosb * Math.Cos(mmpp);
            double yg = cosb * Math.Sin(mmpp);
            double zg = Math.Sin(b);
            double x = xg;
            double y = cosob * yg - sinob * zg;
            double z = sinob * yg + cosob * zg;

            // Because (x, y, z) is a unit vector, r1 equals sqrt(x*x + y*y), so atan(z/r1) gives
            // the declination without calling Asin.
            double r1 = Math.Sqrt(1.0 - z * z);

            dec = (360.0 / twopi) * Math.Atan(z / r1); //   ! Geocentric Declination
            // Uses the half-angle identity atan2(y, x) = 2*atan(y/(r1 + x)); 48/(2π) combines that
            // factor of 2 with the radians-to-hours conversion, giving a value in (-12, 12) hours.
            ra = (48.0 / twopi) * Math.Atan(y / (x + r1)); //   ! Geocentric Right Ascension (in hours, NOT deg)

            // Correct Right Ascension for any value less than zero...
            if (ra < 0.0)
            {
                ra = ra + 24.0;
            }
        }

        /// <summary>
        /// Treats ym, y0 and yp as samples at x = -1, 0 and 1. z1 and z2 are written only when the
        /// discriminant is positive, so the caller zeroes them first.
        /// </summary>
        private static void quad(ref double ym, ref double y0, ref double yp, ref double xe, ref double ye, ref double z1,
            ref double z2, ref int nz)
        {
            //  Fit quadratic to three points, find zeroes,
            //      Number of zeroes, and Extremum, if any, are obtained
            // Output:  NZ .... the number of zeroes that lie in the interval [-1,1]
            //          Z1 .... first one, if any
            //          Z2 .... second one, if any
            //          Xe .... coordinate of Extremum (min or max)
            //          Ye .... function value at Extremum
            double a = 0;
            double b = 0;
            double c = 0;
            double dis = 0;
            double dx = 0;
            nz = 0;
            //--

            b = 0.5 * (ym + yp) - y0;
            // These coefficients come from fitting y = b*x² + a*x + c through the three samples.
            a = 0.5 * (yp - ym);
            c = y0;
            // Worked case: samples -0.2, 0 and 0.1 give b = -0.05, a = 0.15 and c = 0, so xe = 1.5
            // and ye = 0.1125.
            xe = -a / (2 * b);
            ye = (b * xe + a) * xe + c;
            dis = a * a - 4 * b * c;
            if (dis > 0)
            {
                // Half the root spacing is sqrt(dis)/(2|b|). In the worked case dx = 1.5, so z1 =
                // 0 is counted and z2 = 3 lies outside [-1, 1].
                dx = 0.5 * Math.Sqrt(dis) / Math.Abs(b);
                z1 = xe - dx;
                z2 = xe + dx;
                if (Math.Abs(z1) <= 1)
                {
                    nz = nz + 1;
                }

                if (Math.Abs(z2) <= 1)
                {
                    nz = nz + 1;
                }

                // When only z2 lies in range, it is copied into z1, so a caller handling a single
                // root can always read z1.
                if (z1 < -1.0)
                {
                    z1 = z2;
                }
            }
        }

        /// <summary>
        /// Returns sin(altitude) rather than the altitude itself. iobj 1 uses the moon routine, and
        /// every other value uses the sun, so twilight shares the sun's position and differs only
        /// by its threshold.
        /// </summary>
        private static double sinalt(int iobj, double mjd0, double hour, double glong, double cphi, double sphi)
        {
            // Find altitude of object 'iobj' given its location
            // glong (deg), cphi ~ cos(lat), sphi, ~ sin(lat)
            // and Julian day expressed as mjd0 + hour.
            double ra = 0;
            double dec = 0;
            double tjd = 0;
            double t = 0;
            double tsidang;

            ra = 0.0;
            dec = 0.0;
            tjd = mjd0 + hour / 24.0;
            t = (tjd - 51544.5) / 36525;
            if (iobj == 1)
            {
                moon(t, ref ra, ref dec);
            }
            else
            {
                sun(ref t, ref ra, ref dec);
            }

            // The hour angle in degrees is 15 times the difference between local sidereal time and
            // right ascension, both in hours.
            tsidang = 15 * (lmst(tjd, glong) - ra);

            // Standard spherical relation: sin(alt) = sin(lat) sin(dec) + cos(lat) cos(dec)
            // cos(hour angle).
            return sphi * sn(dec) + cphi * cn(dec) * cn(tsidang);
        }

        /// <summary>
        /// Same ecliptic-to-equatorial rotation and half-angle right ascension as the moon routine,
        /// with ecliptic latitude taken as zero, so z comes only from the obliquity term.
        /// </summary>
        private static void sun(ref double t, ref double ra, ref double dec)
        {
            double twopi = 0;
            double cosob = 0;
            double sinob = 0;
            double m = 0;
            double c = 0;
            double v = 0;
            double y = 0;
            double x = 0;
            double sv = 0;


            twopi = 6.283185307;
            cosob = 0.91748; //cos(Obliquity[au 28.5, mrad 399.8])
            sinob = 0.39778; //sin(Obliquity[au 28.5, mrad 399.8])
            m = twopi * fpart(0.993133 + 99.997361 * t);
            // c is a correction in arcseconds; like the linear term in t, it is divided by 1296e3
            // to turn it into a fraction of a revolution.
            c = 6893.0 * Math.Sin(m) + 72.0 * Math.Sin(2.0 * m);
            v = twopi * fpart(0.7859453 + m / twopi + (6191.20 * t + c) / 1296e3);
            sv = Math.Sin(v);
            y = cosob * sv;
            x = Math.Cos(v);

            double z = sinob * sv;
            double r1 = Math.Sqrt(1.0 - z * z);

            dec = (360.0 / twopi) * Math.Atan(z / r1); //  Geocentric Declination
            ra = (48.0 / twopi) * Math.Atan(y / (x + r1)); //  Geocentric Right Ascension (in hours, NOT deg)

            // Correct Right Ascension for any value less than zero...
            if (ra < 0.0)
            {
                ra = ra + 24.0;
            }
        }

        /// <summary>
        /// Converts the date to a day number, finds how far it lies into a 29.530588853-day cycle
        /// counted from day 2451550.1, and scales that fraction by 29.53. The result lies in [0,
        /// 29.53).
        /// </summary>
        public static double moon_age(int y, int m, int d)
        {
            double mo_age = 0,
                year = 0,
                e = 0,
                julday = 0,
                b = 0,
                dble2 = 0;
            double i;

            // The year drops by one for January and February, since floor((12 - m)/10) is 1 only
            // for m = 1 or 2; e then counts months from March as 0.
            year = y - Math.Floor((12 - m) / 10.0);
            e = m + 9;
            if (e >= 12)
            {
                e -= 12;
            }

            b = Math.Floor(365.25 * (year + 4712));
            e = Math.Floor(30.6 * e + 0.5);
            // This century correction is subtracted only for day numbers above 2299160.
            dble2 = Math.Floor(Math.Floor(year / 100.0 + 49.0) *
                0.75) - 38.0;
            julday = b + e + d + 59;
            if (julday > 2299160.0)
            {
                julday -= dble2;
            }

            // A day number 0.1 before the reference gives about -0.0034 cycles; wrapping makes it
            // 0.9966, an age near 29.43, which the phase switch rounds into bin 29.
            i = Gosub400((julday - 2451550.1) / 29.530588853);

            mo_age = i * 29.53;

            return mo_age;
        }

        private static double cn(double x)
        {
            // convert degrees into radians, return cosine
            return Math.Cos(x * deg2rad);
        }

        private static double sn(double x)
        {
            // convert degrees into radians, return sine
            return Math.Sin(x * deg2rad);
        }

        /// <summary>
        /// Returns the fractional part of v in [0, 1), so negative cycle counts wrap forward.
        /// </summary>
        private static double Gosub400(double v)
        {
            v = v - Math.Floor(v);
            if (v < 0)
            {
                v = v + 1;
            }

            return v;
        }

        #endregion

        #region MathUtils

        /// <summary>
        /// π/180, used by cn and sn to convert degrees to radians.
        /// </summary>
        private const double deg2rad = 0.0174532925199433;

        /// <summary>
        /// Truncates toward zero, so -2.7 gives -2, unlike fpart, which floors.
        /// </summary>
        private static double ipart(double x)
        {
            // Integer part of x
            return Math.Sign(x) * Math.Floor(Math.Abs(x));
        }

        /// <summary>
        /// Returns x - floor(x), always within [0,1); for example, -0.3 gives 0.7.
        /// </summary>
        private static double fpart(double x)
        {
            // Fractional part of x
            return x - Math.Floor(x);
        }

        #endregion
    }
}
