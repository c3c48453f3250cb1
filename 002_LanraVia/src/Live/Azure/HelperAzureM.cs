/*
 * Generates and checks hexadecimal access keys, and converts between location records and
 * waypoints. A record's Location field is a six-field comma-separated string that LocationToString
 * writes and StringToLocation reads back by position. RecordToWp stores the record id and the key
 * together in the waypoint's Source as "id,key", and GetId and GetKey split them apart again.
 * UpdateWpFromRecord refreshes position, name, message and time on a waypoint created that way.
 */
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Security.Cryptography;


namespace LanraVia.Live.Azure
{
    /// <summary>
    /// Location holds the comma-separated text parsed by StringToLocation, and the waypoint time is
    /// __updatedAt plus one second.
    /// </summary>
    public class LocationRecordFull
    {
        public string Id { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public DateTime __updatedAt { get; set; }
    }

    public class HelperAzure
    {
        /// <summary>
        /// Builds three four-digit hex groups joined by hyphens from cryptographic random numbers;
        /// the loop stops after 1000 attempts and returns whatever was built last.
        /// </summary>
        public static string CreateRandomKey()
        {
            RandomNumberGenerator rnd = RandomNumberGenerator.Create();
            

            string key = "";
            int cnt = 0;
            while (!IsProperKey(key) && cnt<1000)
            {
                cnt++;
                // NextRandom(rnd, 1, 65000) yields 1 to 64999, and X4 pads to four upper-case hex
                // digits, so 1 becomes "0001".
                key = NextRandom(rnd, 1, 65000).ToString("X4");
                key += "-" + NextRandom(rnd, 1, 65000).ToString("X4");
                key += "-" + NextRandom(rnd, 1, 65000).ToString("X4");
            }
            return key;
        }

        private static int NextRandom(RandomNumberGenerator rnd, int min, int max)
        {
            byte[] buf = new byte[4];
            rnd.GetBytes(buf);
            // The unsigned modulo keeps the offset in 0 to max-min-1, so the result lies in [min,
            // max); max must exceed min or the modulo divides by zero.
            return min + (int)(BitConverter.ToUInt32(buf, 0) % (uint)(max - min));
        }


        public static bool IsProperKey(string key)
        {
            // Past this check the key has at least eight characters, so the final count test
            // passes whenever every character is hex; case is ignored, so "1a2b3c4d" passes and
            // "12345G78" fails on the G.
            if (string.IsNullOrWhiteSpace(key) || key.Length < 8) return false;
            string cifre = "0123456789";
            string letters = "ABCDEF";
            int cntcifre = 0;
            int cntletters = 0;

            string k = key.ToUpper();
            for (int i = 0; i < k.Length; i++)
            {
                char c = k[i];

                if (cifre.IndexOf(c) >= 0) { cntcifre++; }
                else if (letters.IndexOf(c) >= 0) { cntletters++; }
                else return false;

            }

            return cntcifre + cntletters >= 8;
        }

        public static bool IsProperKey_old(string key)
        {
            if (string.IsNullOrWhiteSpace(key) || key.Length < 10) return false;

            string cifre = "0123456789";
            string letters = "ABCDEF";
            int cntcifre = 0;
            int cntletters = 0;

            int seqcnt = 0;
            char curchar = '<'; 
            int curintval = 0;

            string k = key.ToUpper();
            for (int i = 0; i < k.Length; i++)
            {
                char c = k[i];
                
                if (cifre.IndexOf(c) >= 0) { cntcifre++; }
                else if (letters.IndexOf(c) >= 0) { cntletters++; }
                else return false;
                
                // i1 is the distance from the previous character; the '<' seed is never one step
                // from a hex character, so no run can start at the first character.
                int i1 = Math.Abs(c - curchar);

                // A run counts only when two consecutive steps are both 1 in absolute value. For
                // "01234", 0→1 sets curintval to 1, then 2, 3 and 4 raise seqcnt to 1, 2 and 3,
                // and the key is rejected. Descending runs such as "FEDCB" are rejected too, and
                // 9→A is a step of 8, which breaks a run.
                if (i1 == 1 && curintval == 1)
                {
                    seqcnt++;
                    if (seqcnt == 3) return false;
                }
                else seqcnt = 0;
                curchar = c;
                curintval = i1;
            }

            // Besides the length and run rules, at least five digits and five letters are needed.
            return (cntcifre >= 5 && cntletters >= 5) ;
        }
        public static bool IsProperKeyList(string keylist)
        {
            // Each comma-separated entry is trimmed and must pass IsProperKey; an empty entry, as
            // in "A1B2C3D4,,", fails the whole list.
            if (string.IsNullOrWhiteSpace(keylist) || keylist.Length < 8) return false;
            string[] keys = keylist.Split(',');
            foreach (string k in keys)
                if (!(IsProperKey(k.Trim()))) return false;
            return true;
        }

        public static string GetKey(string source)
        {
            // Only a source with exactly two comma parts yields a value; a missing or extra comma
            // gives an empty string, and a null source throws NullReferenceException.
            string[] sp = source.Split(',');
            if (sp.Length == 2)
            {
                return sp[1];
            }
            return string.Empty;
        }
        public static string GetId(string source)
        {
            // Same split as GetKey, returning the id part of "id,key".
            string[] sp = source.Split(',');
            if (sp.Length == 2)
            {
                return sp[0];
            }
            return string.Empty;
        }
        internal static string LocationToString(Coordinate loc)
        {
            // The field order must match the indexes read in StringToLocation; the date is written
            // here and parsed there under the current culture.
            return Units.FormatDouble7US(loc.Latitude) + "," + Units.FormatDouble7US(loc.Longitude) + "," + Units.FormatDouble1US(loc.Altitude) + "," + Units.FormatDouble1US(loc.Speed) + "," + Units.FormatDouble1US(loc.Course) + "," + loc.Datetime.ToString();
        }
        public static Coordinate StringToLocation(string loc)
        {
            Coordinate ret = new Coordinate();
            string[] s = loc.Split(',');
            // With fewer than six fields the coordinate keeps its defaults; an unparsable date
            // leaves Datetime unchanged while the numbers are still set.
            if (s != null && s.Length >= 6)
            {
                ret.Latitude = Units.StringToDouble(s[0]);
                ret.Longitude = Units.StringToDouble(s[1]);
                ret.Altitude = Units.StringToDouble(s[2]);
                ret.Speed = Units.StringToDouble(s[3]);
                ret.Course = Units.StringToDouble(s[4]);
                if (DateTime.TryParse(s[5], out DateTime dt))
                {
                    ret.Datetime = dt;
                }
            }
            return ret;
            
        }
        public static Waypoint RecordToWp(LocationRecordFull loc,string key, int idcat)
        {
            // Source keeps "id,key" for GetId and GetKey, and the stored time is one second after
            // the record's update time.
            Waypoint wpn = new Waypoint() { 
                IdCat = idcat,
                Flags = 6, 
                Symbol = "Circle",
                Source = loc.Id + "," + key, 
                Color1=HelperX.Argb2Color(255,255,0,0),
                Name = loc.Name, 
                Info = loc.Message, 
                Coordinate = StringToLocation(loc.Location),
                Datetime = loc.__updatedAt.AddSeconds(1)
            };

            return wpn;
        }

        public static void UpdateWpFromRecord(Waypoint existing_wp, LocationRecordFull new_location)
        {
            // Mirrors RecordToWp for the fields that change, including the one-second offset;
            // category, flags, symbol, source and colour stay as created.
            existing_wp.Coordinate = StringToLocation(new_location.Location);
            existing_wp.Name = new_location.Name;
            existing_wp.Info= new_location.Message;
            existing_wp.Datetime = new_location.__updatedAt.AddSeconds(1);
        }
    }
}
