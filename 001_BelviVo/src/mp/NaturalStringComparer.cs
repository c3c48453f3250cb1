/*
 * Compares strings in natural order: each string has a fixed substring removed and is split by a
 * regex into parts, and the first differing pair of parts decides. A pair where both parts parse
 * as int compares numerically; any other pair uses culture-sensitive string comparison. Split
 * results are cached per instance, keyed by the original string.
 */
namespace mp {
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

 
internal class NaturalStringComparer: IComparer<string>
{
    /// <summary>
    /// Set to true here, so results are not negated and the order is ascending.
    /// </summary>
    private bool isAscending = true;
    /// <summary>
    /// The cache is never cleared, so it keeps every distinct string this instance has compared.
    /// </summary>
    private Dictionary<string, string[]> splitCache = new Dictionary<string, string[]>();
     
    [MethodImpl(MethodImplOptions.NoInlining)]
    int IComparer<string>.Compare(string x, string y)
{
    string[] xParts,  yParts;
    // Identical strings return 0 before any splitting or caching.
    if (x == y) { return 0; }
    if (!splitCache.TryGetValue(x, out xParts)) { xParts = Regex.Split(x.Replace((string)GetText(4774), ""), (string)GetText(38376)); splitCache.Add(x, xParts); } 
    if (!splitCache.TryGetValue(y, out yParts)) { yParts = Regex.Split(y.Replace((string)GetText(4774), ""), (string)GetText(38376)); splitCache.Add(y, yParts); }
    int r; 
    int i2 = 0;
    while (i2 < xParts.Length && i2 < yParts.Length)
    {
        if (xParts[i2] != yParts[i2])
        {
            r = ComparePart(xParts[i2], yParts[i2]);
            if (!isAscending) { return -r; }
            return r;
        }

        ++i2;
    }
    // When all shared parts match, the string with more parts sorts first: x parts [a] against y
    // parts [a, b] gives 1, placing x after y.
    if (yParts.Length > xParts.Length) { r = 1; }
    else if (xParts.Length > yParts.Length) { r = -1; }
    else { r = 0; }
    if (!isAscending) { return -r; }
    return r;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int ComparePart(object first, object second)
    {
        int alpha;
        int beta;
        // Numeric comparison applies only when both parts parse: "10" against "9" gives
        // 10.CompareTo(9) = 1, while "7" against "b" falls back to string comparison.
        if (!int.TryParse((string)first, out alpha)) 
        {
            return ((string)first).CompareTo((string)second); 
        }
        if (!int.TryParse((string)second, out beta)) 
        {
            return ((string)first).CompareTo((string)second); 
        }
        return alpha.CompareTo(beta);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetText(int id)
    {
        return B6X.rmQz(id);
    }
}
}
