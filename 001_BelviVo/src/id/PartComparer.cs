/*
 * Compare removes one fragment from each string, splits the rest with a regular expression, skips
 * the leading parts the two strings share, and decides on the first part that differs. That part
 * is compared numerically when both sides parse as int, otherwise as text. Split results are
 * stored per input string in splitCache, so repeated comparisons during a sort split each string
 * only once. The ascending flag chosen at construction flips the sign of every result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace id
{
    /// <summary>
    /// Compare is implemented explicitly, so callers must use an instance through
    /// IComparer&lt;string&gt;, as List.Sort and OrderBy do.
    /// </summary>
    internal class PartComparer : System.Collections.Generic.IComparer<string>
    {
        private bool ascending;

        /// <summary>
        /// Maps each original string to its split parts. Entries are never removed, so the map
        /// grows with every distinct string this instance compares.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string[]> splitCache;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PartComparer(bool ascending = true)
        {
            PartComparer.Initialize();
            this.splitCache = new System.Collections.Generic.Dictionary<string, string[]>();
            this.ascending = ascending;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        int System.Collections.Generic.IComparer<string>.Compare(string x, string y)
        {
            // Identical strings return 0 before any splitting or caching, and two nulls also end
            // here. A single null goes on to TryGetValue, where Dictionary throws
            // ArgumentNullException.
            if (PartComparer.AreEqual(x, y))
            {
                return 0;
            }
            string[] xParts;
            if (!this.splitCache.TryGetValue(x, out xParts))
            {
                // The removed fragment and the split pattern are both fetched by id through Text.
                // Both strings get the same treatment: x goes through string.Replace directly and
                // y through the Replace wrapper.
                xParts = (string[])PartComparer.Split(x.Replace((string)PartComparer.Text(190), ""), PartComparer.Text(31556));
                this.splitCache.Add(x, xParts);
            }
            string[] yParts;
            if (!this.splitCache.TryGetValue(y, out yParts))
            {
                yParts = (string[])PartComparer.Split(PartComparer.Replace(y, PartComparer.Text(190), ""), PartComparer.Text(31556));
                this.splitCache.Add(y, yParts);
            }
            int i = 0;
            // Skips the run of equal leading parts, so i stops at the first difference or at the
            // end of the shorter array.
            while (i < xParts.Length && i < yParts.Length && xParts[i] == yParts[i])
            {
                i++;
            }
            int result;
            if (i < xParts.Length && i < yParts.Length)
            {
                result = PartComparer.CompareParts(xParts[i], yParts[i]);
            }
            else if (yParts.Length > xParts.Length)
            {
                result = 1;
            }
            else if (xParts.Length > yParts.Length)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }
            // Descending order negates the result, which also reverses the rule that longer part
            // lists come first.
            return this.ascending ? result : -result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int ComparePart(object first, object second)
        {
            int firstNumber;
            if (!int.TryParse((string)first, out firstNumber))
            {
                return ((string)first).CompareTo((string)second);
            }
            int secondNumber;
            if (!int.TryParse((string)second, out secondNumber))
            {
                return PartComparer.CompareText(first, second);
            }
            return firstNumber.CompareTo(secondNumber);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            Wcb.uYc92z();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object first, object second)
        {
            return (string)first == (string)second;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Text(int id)
        {
            return Kc9.XpSl(id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Split(object text, object pattern)
        {
            return System.Text.RegularExpressions.Regex.Split((string)text, (string)pattern);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Replace(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int CompareParts(object first, object second)
        {
            return PartComparer.ComparePart(first, second);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int CompareText(object first, object second)
        {
            return ((string)first).CompareTo((string)second);
        }
    }
}
