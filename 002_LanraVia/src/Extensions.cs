using System;
using System.Globalization;

namespace LanraVia
{
    /// <summary>Extension methods on strings and numbers used all over the program.</summary>
    public static partial class Extensions
    {
        public const string CrLf = "\r\n";

        /// <summary>
        /// Whether the path names an SVG image.
        /// </summary>
        public static bool IsSvgFile(string path)
        {
            return !string.IsNullOrEmpty(path) && path.EndsWith(".svg", System.StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsCaseInvariant(this string s, string part) => s != null && part != null && s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        public static bool StartsWithCaseInvariant(this string s, string part) => s != null && part != null && s.StartsWith(part, StringComparison.OrdinalIgnoreCase);
        public static bool EndsWithCaseInvariant(this string s, string part) => s != null && part != null && s.EndsWith(part, StringComparison.OrdinalIgnoreCase);
        /// <summary>True for a file name ending in .jpg or .jpeg.</summary>
        public static bool IsJpgFile(this string path) => path.EndsWithCaseInvariant(".jpg") || path.EndsWithCaseInvariant(".jpeg");
        public static bool EqualCaseInvariant(this string s, string other) => string.Equals(s, other, StringComparison.OrdinalIgnoreCase);
        public static int IndexOfCaseInvariant(this string s, string part) => s == null || part == null ? -1 : s.IndexOf(part, StringComparison.OrdinalIgnoreCase);
        /// <summary>The bytes from the given index on, read as UTF-8 text.</summary>
        public static string ToStringByteArray(this byte[] bytes, int index) => System.Text.Encoding.UTF8.GetString(bytes, index, bytes.Length - index);
        public static string ReplaceCaseInvariant(this string s, string old, string replacement, StringComparison comparison = StringComparison.OrdinalIgnoreCase) => s?.Replace(old, replacement, comparison);
        /// <summary>The text with the prefix put in front (when on) or taken off (when off).</summary>
        public static string TogglePrefix(this string s, string prefix, bool on)
        {
            var bare = s.StartsWith(prefix) ? s.Substring(prefix.Length) : s;
            return on ? prefix + bare : bare;
        }

        /// <summary>A web address with its characters escaped as a URI needs them.</summary>
        public static string EscapeUriStringEx(this string s) => Uri.TryCreate(s, UriKind.Absolute, out var uri) ? uri.AbsoluteUri : s;

        /// <summary>A lookup of the program's hidden texts: it gives the number as text.</summary>
        public static string TtS(this int id) => id.ToString();

        public static bool IsFlagSet(this int value, int flag) => HelperX.IsFlagSet(value, flag);
        public static bool IsFlagNotSet(this int value, int flag) => HelperX.IsFlagNotSet(value, flag);

        /// <summary>
        /// The text cut to length characters, ending in "..." (when dots) if it was longer; with
        /// oneline its line breaks become spaces first.
        /// </summary>
        public static string Ellipse(this string s, int length, bool oneline = false, bool dots = true)
        {
            if (s == null) return s;
            if (oneline) s = s.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            if (s.Length <= length) return s;
            return dots ? s.Substring(0, Math.Max(0, length - 3)) + "..." : s.Substring(0, length);
        }

        /// <summary>The number in the text (dot or comma as decimal point); 0 when there is none.</summary>
        public static double StringToDouble(this string s) => string.IsNullOrWhiteSpace(s) ? 0 : double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        /// <summary>The whole number in the text; 0 when there is none.</summary>
        public static int StringToInt(this string s) => int.TryParse(s?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : (int)Math.Round(s.StringToDouble());

        /// <summary>True when the text holds html tags.</summary>
        public static bool IsHtml(this string s) => s != null && System.Text.RegularExpressions.Regex.IsMatch(s, "<[a-zA-Z/][^>]*>");

        /// <summary>The text as an html document; with newlines its line breaks become breaks of the page.</summary>
        public static string ToHtml(this string s, bool newlines)
        {
            if (s == null) return null;
            if (s.ContainsCaseInvariant("<html")) return s;
            if (newlines) s = s.Replace("\r\n", "<br>").Replace("\n", "<br>");
            return "<html><body>" + s + "</body></html>";
        }

        public static bool IsBetween(this double v, double bound1, double bound2) => HelperX.IsBetween(v, bound1, bound2);

        public static bool IsBetween(this float v, double bound1, double bound2) => HelperX.IsBetween(v, bound1, bound2);

        public static string CreateExeptionMessage(this Exception e, bool stack = false, string title = null) => HelperX.CreateExeptionMessage(e, stack, title);

        /// <summary>True when the time lies more than the given minutes in the past.</summary>
        public static bool OlderThen(this DateTime d, double minutes) => (DateTime.Now - (d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d)).TotalMinutes > minutes;

        /// <summary>True for an http or https address.</summary>
        public static bool IsWebUrl(this string s) => s.StartsWithCaseInvariant("http://") || s.StartsWithCaseInvariant("https://");

        /// <summary>Matches a pattern in which '?' stands for one character and '*' for any run.</summary>
        public static bool Like(this string s, string pattern)
        {
            if (s == null || pattern == null) return false;
            var regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\?", ".").Replace("\\*", ".*") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(s, regex, System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        /// <summary>True when the text is base64 data.</summary>
        public static bool IsBase64(this string s)
        {
            if (string.IsNullOrEmpty(s) || s.Length % 4 != 0) return false;
            try { Convert.FromBase64String(s); return true; }
            catch (FormatException) { return false; }
        }

        public static byte[] ArrayFromBase64String(this string s) => s == null ? null : Convert.FromBase64String(s);

        /// <summary>True when the bytes are an SVG image.</summary>
        public static bool IsSvg(this byte[] data)
        {
            if (data == null) return false;
            var head = System.Text.Encoding.UTF8.GetString(data, 0, Math.Min(data.Length, 1024));
            return head.ContainsCaseInvariant("<svg");
        }

        public static string SerialiseXmlString<T>(this T data, out Exception ex) => HelperX.SerialiseXmlString(data, out ex);
        public static T DeserialiseXmlString<T>(this string xml, out Exception ex) => HelperX.DeserialiseXmlString<T>(xml, out ex);

        public static string ArrayToBase64String(this byte[] data) => data == null ? null : Convert.ToBase64String(data);

        public static string ByteArrayToString(this byte[] data) => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        /// <summary>The text as base64 of its UTF-8 bytes.</summary>
        public static string Base64Encode(this string s) => s == null ? null : Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));

        /// <summary>The text written by Base64Encode; text that is no base64 gives null.</summary>
        public static string Base64Decode(this string s)
        {
            if (s == null) return null;
            try { return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
            catch (FormatException) { return null; }
        }

        public static string LocalizeEnum(this Enum value) => Localization.LocalizedStrings.LocalizeEnum(value);

        /// <summary>The flags of value with flag set (when set) or cleared.</summary>
        public static T SetOrClearFlag<T>(this Enum value, T flag, bool set) where T : Enum
        {
            var bits = Convert.ToInt64(value);
            var f = Convert.ToInt64(flag);
            return (T)Enum.ToObject(typeof(T), set ? bits | f : bits & ~f);
        }

        /// <summary>The number with a dot as decimal separator, e.g. "6377397.155".</summary>
        public static string ToStringDot(this double d) => d.ToString(CultureInfo.InvariantCulture);

        /// <summary>Each word starting with a capital, e.g. "north america"; with restlower the other letters lower case.</summary>
        public static string ToProperCase(this string s, bool restlower = false) => s == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(restlower ? s.ToLower() : s);

        /// <summary>The extension of a file name in lower case, with its dot, e.g. ".qmv".</summary>
        public static string Extension(this string filename) => System.IO.Path.GetExtension(filename)?.ToLowerInvariant();

        /// <summary>The rest of the stream as UTF-8 text.</summary>
        public static string ReadStringStream(this System.IO.Stream stream)
        {
            using (var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, true))
                return reader.ReadToEnd();
        }

        /// <summary>The bytes of the text as it is held in memory (UTF-16), so XML written to a string reads back from them.</summary>
        public static byte[] ToByteArray(this string s) => s == null ? null : System.Text.Encoding.Unicode.GetBytes(s);

        /// <summary>The bytes of the values (4 per float), as a cache stores an elevation grid.</summary>
        public static byte[] ToByteArray(this float[] values)
        {
            var bytes = new byte[values.Length * sizeof(float)];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>The floats that ToByteArray stored.</summary>
        public static float[] ToFloatArray(this byte[] bytes)
        {
            var values = new float[bytes.Length / sizeof(float)];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * sizeof(float));
            return values;
        }
    }
}
