using System;
using System.Globalization;

namespace LanraVia
{
    /// <summary>Extension methods on strings and numbers used all over the program.</summary>
    public static class Extensions
    {
        public const string CrLf = "\r\n";

        public static bool ContainsCaseInvariant(this string s, string part) => s != null && part != null && s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        public static bool StartsWithCaseInvariant(this string s, string part) => s != null && part != null && s.StartsWith(part, StringComparison.OrdinalIgnoreCase);
        public static bool EndsWithCaseInvariant(this string s, string part) => s != null && part != null && s.EndsWith(part, StringComparison.OrdinalIgnoreCase);
        public static bool EqualCaseInvariant(this string s, string other) => string.Equals(s, other, StringComparison.OrdinalIgnoreCase);
        public static int IndexOfCaseInvariant(this string s, string part) => s == null || part == null ? -1 : s.IndexOf(part, StringComparison.OrdinalIgnoreCase);
        public static string ReplaceCaseInvariant(this string s, string old, string replacement) => s?.Replace(old, replacement, StringComparison.OrdinalIgnoreCase);

        public static bool IsFlagSet(this int value, int flag) => HelperX.IsFlagSet(value, flag);
        public static bool IsFlagNotSet(this int value, int flag) => HelperX.IsFlagNotSet(value, flag);

        /// <summary>The text cut to length characters, ending in "..." when it was longer.</summary>
        public static string Ellipse(this string s, int length)
        {
            if (s == null || s.Length <= length) return s;
            return s.Substring(0, Math.Max(0, length - 3)) + "...";
        }

        public static string SerialiseXmlString<T>(this T data, out Exception ex) => HelperX.SerialiseXmlString(data, out ex);
        public static T DeserialiseXmlString<T>(this string xml, out Exception ex) => HelperX.DeserialiseXmlString<T>(xml, out ex);

        public static string ArrayToBase64String(this byte[] data) => data == null ? null : Convert.ToBase64String(data);

        /// <summary>The text as base64 of its UTF-8 bytes.</summary>
        public static string Base64Encode(this string s) => s == null ? null : Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));

        /// <summary>The text written by Base64Encode; text that is no base64 gives null.</summary>
        public static string Base64Decode(this string s)
        {
            if (s == null) return null;
            try { return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
            catch (FormatException) { return null; }
        }
    }
}
