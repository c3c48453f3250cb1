using System;
using System.Linq;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace LanraVia
{
    /// <summary>
    /// Small helpers the whole program uses: building texts, flag bits, ranges, colors as ARGB
    /// ints, and XML and JSON (de)serialising.
    /// </summary>
    public class HelperX
    {
        public const string StringNewLine = "\r\n";

        /// <summary>Appends add to s, with the separator when s is not empty; an empty add changes nothing.</summary>
        public static void AddToString(ref string s, string separator, string add)
        {
            if (string.IsNullOrEmpty(add)) return;
            s = string.IsNullOrEmpty(s) ? add : s + separator + add;
        }

        public static void AddLine(ref string s, string add) => AddToString(ref s, StringNewLine, add);

        public static bool IsFlagSet(int value, int flag) => (value & flag) == flag;
        public static bool IsFlagNotSet(int value, int flag) => !IsFlagSet(value, flag);

        public static void FlagSet(ref int value, int flag, bool set = true)
        {
            value = set ? value | flag : value & ~flag;
        }

        public static void FlagClear(ref int value, int flag) => value &= ~flag;
        public static int FlagClear(int value, int flag) => value & ~flag;

        /// <summary>True when v lies between the bounds, in whatever order they come.</summary>
        public static bool IsBetween(double v, double bound1, double bound2)
        {
            return bound1 <= bound2 ? v >= bound1 && v <= bound2 : v >= bound2 && v <= bound1;
        }

        public static void Clip(ref double v, double min, double max)
        {
            if (v < min) v = min;
            if (v > max) v = max;
        }

        public static void Clip(ref float v, float min, float max)
        {
            if (v < min) v = min;
            if (v > max) v = max;
        }

        public static void Clip(ref int v, int min, int max)
        {
            if (v < min) v = min;
            if (v > max) v = max;
        }

        /// <summary>The messages of an exception and its inner ones; with stack, also where it came from.</summary>
        public static string CreateExeptionMessage(Exception e, bool stack = false, string title = null)
        {
            var s = title ?? "";
            for (var ex = e; ex != null; ex = ex.InnerException)
                AddLine(ref s, ex.Message);
            if (stack && e != null) AddLine(ref s, e.StackTrace);
            return s;
        }

        public static int Argb2Color(int a, int r, int g, int b) => (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
        public static int Rgb2Color(int r, int g, int b) => Argb2Color(0xff, r, g, b);

        /// <summary>The object as xml with the given namespaces; null when it cannot be written.</summary>
        public static string SerialiseXmlString<T>(T data, XmlSerializerNamespaces ns)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var sw = new StringWriter())
                {
                    serializer.Serialize(sw, data, ns);
                    return sw.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string SerialiseJsonString<T>(T data, bool typenames = false, Newtonsoft.Json.Formatting formatting = Newtonsoft.Json.Formatting.None, DefaultValueHandling defaults = DefaultValueHandling.Include) => SerialiseJsonString((object)data, typenames, formatting, defaults);

        public static string SerialiseXmlString<T>(T data, out Exception ex)
        {
            ex = null;
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var sw = new StringWriter())
                {
                    serializer.Serialize(sw, data);
                    return sw.ToString();
                }
            }
            catch (Exception e)
            {
                ex = e;
                return null;
            }
        }

        /// <summary>Reads an object from XML; a null or broken text gives default and the exception in ex.</summary>
        public static T DeserialiseXmlString<T>(string xml, out Exception ex)
        {
            ex = null;
            if (string.IsNullOrEmpty(xml)) return default(T);
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var sr = new StringReader(xml))
                    return (T)serializer.Deserialize(sr);
            }
            catch (Exception e)
            {
                ex = e;
                return default(T);
            }
        }

        public static string SerialiseJsonString(object data, bool typenames = false, Newtonsoft.Json.Formatting formatting = Newtonsoft.Json.Formatting.None, DefaultValueHandling defaults = DefaultValueHandling.Include)
        {
            return JsonConvert.SerializeObject(data, formatting, new JsonSerializerSettings
            {
                DefaultValueHandling = defaults,
                TypeNameHandling = typenames ? TypeNameHandling.Auto : TypeNameHandling.None,
            });
        }

        /// <summary>
        /// Writes an object as indented JSON with all its values; a value kept under an interface
        /// or base type (a dashboard's panels, a style) carries its type, so it reads back.
        /// </summary>
        public static string SerialiseJsonStringFull<T>(T data)
        {
            return SerialiseJsonString(data, true, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Reads an object from JSON, values with a written type as that type; with ignoreerrors a
        /// broken text gives default instead of throwing.
        /// </summary>
        public static T DeserialiseJsonString<T>(string json, bool ignoreerrors = false)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
            }
            catch (Exception) when (ignoreerrors)
            {
                return default(T);
            }
        }
            /// <summary>Opaque black as an ARGB int.</summary>
        public const int ColorBlack = unchecked((int)0xFF000000);

        /// <summary>Opaque white as an ARGB int.</summary>
        public const int ColorWhite = unchecked((int)0xFFFFFFFF);

        /// <summary>Opaque green (0, 128, 0) as an ARGB int.</summary>
        public const int ColorGreen = unchecked((int)0xFF008000);

        /// <summary>Opaque blue as an ARGB int.</summary>
        public const int ColorBlue = unchecked((int)0xFF0000FF);

        /// <summary>The name of a file or folder, without its folder and extension.</summary>
        public static string NameFromFilename(string path)
        {
            return System.IO.Path.GetFileNameWithoutExtension((path ?? "").TrimEnd('\\', '/'));
        }

        /// <summary>The file name with the date and time put before its extension: "a_20240131_120000.gpx".</summary>
        public static string AddNowToFilename(string filename)
        {
            return Path.GetFileNameWithoutExtension(filename) + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + Path.GetExtension(filename);
        }

        /// <summary>The text made fit for a file name: characters a file name cannot hold become '_'.</summary>
        public static string ProperFilename(string name)
        {
            foreach (var c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }))
                name = name.Replace(c, '_');
            return name;
        }

        /// <summary>A date as text: for a file name (year-month-day) or in the current culture's short form.</summary>
        public static string DateToString(DateTime date, bool forfilename)
        {
            return forfilename ? date.ToString("yyyy-MM-dd") : date.ToString("d");
        }

        /// <summary>The assembly's version as text.</summary>
        public static string GetAssemblyVersion(System.Reflection.Assembly assembly)
        {
            return assembly.GetName().Version.ToString();
        }

        /// <summary>True for a file on the web (an http or https address).</summary>
        public static bool IsWebFile(string address) => address.IsWebUrl();

        /// <summary>Eight hex digits hashed from the text (the start of its MD5).</summary>
        public static string GetHash8(string s) => Crypt.MD5.MD5.GetHashString(s).Substring(0, 8);

        /// <summary>Brings a longitude into -180..180.</summary>
        public static void Fix180(ref double value)
        {
            while (value > 180) value -= 360;
            while (value < -180) value += 360;
        }

        /// <summary>True for a text shaped like an e-mail address (name@domain.tld).</summary>
        public static bool IsProperEmail(string s) => !string.IsNullOrEmpty(s) && System.Text.RegularExpressions.Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// The full name of the embedded resource (of this library when no assembly is given)
        /// whose name ends with the given path, its slashes read as dots; null when none does.
        /// </summary>
        public static string FindResourceName(string path, System.Reflection.Assembly assembly = null)
        {
            if (string.IsNullOrEmpty(path)) return null;
            assembly = assembly ?? typeof(HelperX).Assembly;
            var end = path.Replace('/', '.').Replace('\\', '.');
            foreach (var name in assembly.GetManifestResourceNames())
                if (name.EndsWith(end, StringComparison.OrdinalIgnoreCase))
                    return name;
            return null;
        }

        public static string TodayToString() => DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

        public static string NowToString() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// The text with every character other than A-Z, a-z and 0-9 (and spaces, when kept) turned
        /// into '_', so that it can serve as a file name.
        /// </summary>
        public static string StringAZ_09(string s, bool keepspaces)
        {
            if (s == null) return null;
            var sb = new StringBuilder(s.Length);
            foreach (var c in s)
                sb.Append((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || (keepspaces && c == ' ') ? c : '_');
            return sb.ToString();
        }

        /// <summary>
        /// The bytes of an embedded resource (of this library when no assembly is given); null
        /// when there is none of that name.
        /// </summary>
        public static byte[] ReadImageFromResource(string name, System.Reflection.Assembly assembly = null)
        {
            if (string.IsNullOrEmpty(name)) return null;
            assembly = assembly ?? typeof(HelperX).Assembly;
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null) return null;
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>The object as JSON in UTF-8 bytes (byte arrays inside as base64).</summary>
        public static byte[] SerialiseJsonBinary(object data) => data == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));

        /// <summary>The object written by SerialiseJsonBinary; default when there are no bytes.</summary>
        public static T DeserialiseJsonBinary<T>(byte[] data) => data == null || data.Length == 0 ? default(T) : JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));

        /// <summary>The four bytes of an ARGB color: alpha, red, green, blue.</summary>
        public static byte[] Color2Argb(int color) => new[] { (byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)color };

        /// <summary>Writes the text into the stream as UTF-8.</summary>
        public static void CopyStringStream(string text, Stream stream)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The rest of the stream as UTF-8 text.</summary>
        public static string CopyStringStream(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
                return reader.ReadToEnd();
        }

        /// <summary>The lines of a text stream, read as they are asked for; the stream stays open.</summary>
        public static System.Collections.Generic.IEnumerable<string> ReadLinesStream(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    yield return line;
            }
        }

        /// <summary>The names of the resources embedded in the assembly, written to the debug output.</summary>
        public static void PrintAllResources(System.Reflection.Assembly assembly)
        {
            foreach (var name in assembly.GetManifestResourceNames())
                System.Diagnostics.Debug.WriteLine(name);
        }

        public static double ToOADate(DateTime d) => d.ToOADate();

        public static DateTime FromOADate(double d) => DateTime.FromOADate(d);

        /// <summary>The text of an embedded resource (see FindResourceName for the name); null when there is none.</summary>
        public static string ReadTextFromResource(string name, System.Reflection.Assembly assembly = null)
        {
            var bytes = ReadImageFromResource(FindResourceName(name, assembly) ?? name, assembly);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>Only the digits, signs and decimal points of the text, e.g. "ca. 12.5 m" gives "12.5".</summary>
        public static string Filter_digit(string s) => s == null ? null : new string(s.Where(c => char.IsDigit(c) || c == '.' || c == '-' || c == '+').ToArray()).Trim('.');

        /// <summary>Only the ASCII characters of the text.</summary>
        public static string FilterOnlyASCII(string s) => s == null ? null : new string(s.Where(c => c < 128).ToArray());

        /// <summary>Only the letters and digits of the text, and spaces and '+' where asked for.</summary>
        public static string Filter_09azAZ(string s, bool keepspaces, bool keepplus) => s == null ? null : new string(s.Where(c => char.IsLetterOrDigit(c) || (keepspaces && c == ' ') || (keepplus && c == '+')).ToArray());

        /// <summary>The parts of the text between separators, each kept once, e.g. "a+b+a" gives "a+b".</summary>
        public static string FilterDoublettes(string s, string separator) => s == null ? null : string.Join(separator, s.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Distinct());

        /// <summary>True when the job was cancelled.</summary>
        public static bool CheckCancelRequested(System.Threading.CancellationToken token, string source) => token.IsCancellationRequested;

        public static bool IsGerman => Localization.LocalizedStrings.IsGerman;

        /// <summary>An html link to url showing text (the url when text is null); null when url is no link (http, www., mailto:).</summary>
        public static string HtmlLink(string url, string text = null, bool newwindow = true)
        {
            if (string.IsNullOrEmpty(url) || !(url.StartsWith("http") || url.StartsWith("www.") || url.StartsWith("mailto:"))) return null;
            return "<a href=\"" + (url.StartsWith("www.") ? "http://" + url : url) + "\"" + (newwindow ? " target=\"_blank\"" : "") + ">" + (text ?? url) + "</a>";
        }

        /// <summary>Turns each word of s that starts with prefix into an html link.</summary>
        public static void ReplaceLinkHtml(ref string s, string prefix)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(prefix)) return;
            var words = s.Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].StartsWith(prefix)) words[i] = HtmlLink(words[i], null, false) ?? words[i];
            }
            s = string.Join(" ", words);
        }

        /// <summary>The value of the ascending list closest to value.</summary>
        public static double ArrayGetClosest(System.Collections.Generic.List<double> ascending, double value) => ArrayGetClosestWithFraction(ascending, value, out _);

        /// <summary>
        /// The value of the ascending list closest to value; fraction tells how far value lies below
        /// it in parts of the gap to the next lower value (negative: above it, towards the next higher).
        /// </summary>
        public static double ArrayGetClosestWithFraction(System.Collections.Generic.List<double> ascending, double value, out double fraction)
        {
            int i = 0;
            for (int n = 1; n < ascending.Count; n++)
            {
                if (Math.Abs(ascending[n] - value) < Math.Abs(ascending[i] - value)) i = n;
            }
            var closest = ascending[i];
            fraction = 0;
            if (value < closest && i > 0) fraction = (closest - value) / (closest - ascending[i - 1]);
            else if (value > closest && i < ascending.Count - 1) fraction = -(value - closest) / (ascending[i + 1] - closest);
            return closest;
        }
    }
}
