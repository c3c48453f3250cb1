/*
 * Orders strings naturally. Each string has one looked-up text removed and is split by a looked-up
 * regular expression. The pieces are compared segment by segment: integer segments by value, and
 * the rest by culture-sensitive string comparison. Split results are cached per comparer instance,
 * and the ascending flag reverses every result.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Wj;

namespace Galtevio
{
    internal class NaturalStringComparer : IComparer<string>
    {
        private bool ascending;
        /// <summary>
        /// Keyed by the original string. Entries are never removed, so the cache grows with each
        /// distinct string compared.
        /// </summary>
        private Dictionary<string, string[]> cache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaturalStringComparer(bool ascending = true)
        {
            EnsureInitialized();
            cache = new Dictionary<string, string[]>();
            this.ascending = ascending;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int IComparer<string>.Compare(string a, string b)
        {
            // Equal strings, including two nulls, return 0 before any lookup. A single null
            // reaches TryGetValue, which throws ArgumentNullException.
            if (AreEqual(a, b))
            {
                return 0;
            }

            string[] aParts;
            if (!cache.TryGetValue(a, out aParts))
            {
                aParts = (string[])SplitByPattern(a.Replace((string)GetString(190), ""), GetString(31972));
                cache.Add(a, aParts);
            }

            string[] bParts;
            if (!cache.TryGetValue(b, out bParts))
            {
                bParts = (string[])SplitByPattern(ReplaceText(b, GetString(190), ""), hHR.fIHj(31972));
                cache.Add(b, bParts);
            }

            int result;
            // The first differing segment pair decides the result.
            for (int i = 0; i < aParts.Length && i < bParts.Length; i++)
            {
                if (aParts[i] != bParts[i])
                {
                    result = CompareSegments(aParts[i], bParts[i]);
                    return ascending ? result : -result;
                }
            }

            // When all shared segments match, the string with more segments sorts first. If a
            // splits to [x] and b to [x, 2], the result is 1, so a follows b.
            if (bParts.Length > aParts.Length)
            {
                result = 1;
            }
            else if (aParts.Length > bParts.Length)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }
            return ascending ? result : -result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int CompareParts(object a, object b)
        {
            int x;
            // The integer comparison applies only when both segments parse as int. For "10" vs "9"
            // it gives 10 > 9, where text order would place "10" first. Values beyond the int
            // range fail to parse and fall back to text comparison.
            if (!int.TryParse((string)a, out x))
            {
                return CompareText(a, b);
            }

            int y;
            if (!int.TryParse((string)b, out y))
            {
                return CompareText(a, b);
            }

            return x.CompareTo(y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized()
        {
            DHI.j5WKhz();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object a, object b)
        {
            return (string)a == (string)b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id)
        {
            return hHR.fIHj(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitByPattern(object text, object pattern)
        {
            return Regex.Split((string)text, (string)pattern);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareSegments(object a, object b)
        {
            return CompareParts(a, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareText(object a, object b)
        {
            return ((string)a).CompareTo((string)b);
        }
    }
}
