using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Imaging
    {
    internal static class PathExtensions
        {
        /// <summary>
        /// Results are gathered per pattern in pattern order, so a file matching two patterns
        /// appears twice. An empty pattern array yields an empty list.
        /// </summary>
        static public IEnumerable<FileInfo> FindFiles(this object dit, object itNd, SearchOption sap = SearchOption.TopDirectoryOnly)
            {
            List<FileInfo> lifi = new List<FileInfo>();
            // The loop is eager: a missing directory throws here, not when the caller enumerates.
            foreach (string pati in (string[])itNd)
                {
                IEnumerable<FileInfo> fief = ((DirectoryInfo)dit).EnumerateFiles(pati, sap);
                lifi.AddRange(fief);
                }
            return lifi;
            }


        /// <summary>
        /// This returns true when diri equals parenti or lies anywhere below it, checking each
        /// ancestor up to the root.
        /// </summary>
        static public bool IsWithinDirectory(this object diri, object parenti)
            {
            // the paths should not be relative for the walk up to work
            var uparent = new Uri((string)parenti);
            var di = new DirectoryInfo((string)diri);
            while (di != null)
                {
                // Uri equality on file paths ignores case, but a trailing separator on either side
                // can still make equal folders compare unequal.
                if (UriEquals(new Uri((string)GetFullName(di)), uparent))
                    return true;

                // move up one level
                di = (DirectoryInfo)GetParentDirectory(di);
                }
            return false;
            }


        static public string GetRelativeFilePath(this object diri, object cdirio)
            {
            var stack = new Stack<string>();

            // Only the directory chain is walked; the file name is added back after the loop.
            var di = new FileInfo((string)diri).Directory; // we only care about the path to the file
            while (di != null)
                {
                // Separators are trimmed on both sides so that "C:\a\" matches "C:\a". The
                // comparison is ordinal and case-sensitive.
                if (StringEquals(TrimChars(GetFullName(di), new char[] { System.IO.Path.DirectorySeparatorChar }), TrimChars(GetFullName(cdirio), new char[] { System.IO.Path.DirectorySeparatorChar })))
                    break;

                // Folder names are pushed from innermost to outermost, so popping them in ToArray
                // order gives root-to-leaf order.
                stack.Push(di.Name);
                di = di.Parent;
                }

            // If cdirio is never reached, the stack holds every folder up to the root and the
            // result is effectively the file's full path without its root.
            var mat = (string)CombinePaths(Path.Combine((string[])StackToArray(stack)), new FileInfo((string)diri).Name);

            var dlc = System.IO.Path.DirectorySeparatorChar;
            // A leading separator is prepended, so a file directly in cdirio gives for example
            // "\file.txt".
            return (string)TrimPathSeparator(ConcatStrings(dlc.ToString(), mat));
            }



        /// <summary>
        /// The result is true for a directory, false for a file, and null when the attributes
        /// cannot be read, for example because the path is missing or access is denied.
        /// </summary>
        static private bool? IsDirectory(this object sdf)
            {
            try
                {
                FileAttributes attr = File.GetAttributes((string)sdf);
                bool? retval = false;
                if ((attr & FileAttributes.Directory) != 0)
                    {
                    // if it has a dir attr, it's a directory
                    retval = true;
                    }
                return retval;
                }
            catch
                {
                return null;
                }
            }

        static internal object GetFullName(object a)
            {
            return ((System.IO.FileSystemInfo)a).FullName;
            }

        static internal bool UriEquals(object a, object b)
            {
            return (System.Uri)a == (System.Uri)b;
            }

        static internal object GetParentDirectory(object a)
            {
            return ((System.IO.DirectoryInfo)a).Parent;
            }

        static internal object StackToArray(object a)
            {
            return ((System.Collections.Generic.Stack<string>)a).ToArray();
            }

        static internal object TrimChars(object a, object b)
            {
            return ((string)a).Trim((char[])b);
            }

        static internal bool StringEquals(object a, object b)
            {
            return string.Equals((string)a, (string)b);
            }

        static internal object CombinePaths(object a, object b)
            {
            return System.IO.Path.Combine((string)a, (string)b);
            }

        static internal object TrimPathSeparator(object a)
            {
            return PlatformInfo.TrimTrailingSeparator(a);
            }

        static internal object ConcatStrings(object a, object b)
            {
            return ((string)a) + ((string)b);
            }
        }
    }


namespace Imaging
    {
    // compares strings field by field, numerically where both fields are integers
    internal class NaturalStringComparer : IComparer<String>
        {
        /// <summary>
        /// When true the order is ascending; when false every result is negated for descending
        /// order.
        /// </summary>
        bool cf;
        /// <summary>
        /// Split results are cached per distinct string and never evicted, so the cache grows with
        /// every string the instance compares.
        /// </summary>
        Dictionary<string, string[]> cache;

        public NaturalStringComparer(bool gte = true)
            {
            Bootstrapper.Initialize();

            cache = new Dictionary<string, string[]>();
            cf = gte;
            }

        int IComparer<string>.Compare(string x, string y)
            {
            string[] xa;
            string[] ya;
            int compareResult;

            // Equal strings, including two nulls, return 0 before any splitting; a single null
            // would throw further on.
            if (StringsEqual(x, y))
                return 0;

            // if we have already seen the strings before, use the splits from the cache
            if (!cache.TryGetValue(x, out xa))
                {
                // A stored substring is removed before splitting on a stored pattern, so strings
                // differing only in that substring split identically.
                xa = (string[])RegexSplit(ReplaceText(x, LoadString(588), ""), LoadString(6098));
                cache.Add(x, xa);
                }

            if (!cache.TryGetValue(y, out ya))
                {
                ya = (string[])RegexSplit(ReplaceText(y, LoadString(588), ""), LoadString(6098));
                cache.Add(y, ya);
                }

            int i = 0;

            while (i < xa.Length && i < ya.Length)
                {
                // the first differing element decides
                if (StringsDiffer(xa[i], ya[i]))
                    {
                    compareResult = SmartCompareValues(xa[i], ya[i]);
                    return cf ? compareResult : -compareResult;
                    }

                i++;
                }

            // all shared elements are equal, so the element count decides
            if (ya.Length > xa.Length)
                compareResult = 1;
            else if (xa.Length > ya.Length)
                compareResult = -1;
            else
                compareResult = 0;

            return cf ? compareResult : -compareResult;
            }

        private static int SmartCompareValues(object xaf, object yaf)
            {
            int xaf0;
            int yaf0;

            // if we have ints, compare them as such
            // (ie, `2 < 10` rather than `"2" < "10"`)
            if (int.TryParse((string)xaf, out xaf0) && int.TryParse((string)yaf, out yaf0))
                return xaf0.CompareTo(yaf0);

            // This uses culture-sensitive CompareTo despite the method name, so the order of
            // non-numeric fields follows the current culture.
            return CompareOrdinalStrings(xaf, yaf);
            }

        internal static bool StringsEqual(object a, object b)
            {
            return (string)a == (string)b;
            }

        internal static object LoadString(int a)
            {
            return StringTable.Lookup(a);
            }

        internal static object ReplaceText(object a, object b, object c)
            {
            return ((string)a).Replace((string)b, (string)c);
            }

        internal static object RegexSplit(object a, object b)
            {
            return Regex.Split((string)a, (string)b);
            }

        internal static bool StringsDiffer(object a, object b)
            {
            return (string)a != (string)b;
            }

        internal static int CompareOrdinalStrings(object a, object b)
            {
            return ((string)a).CompareTo((string)b);
            }
        }
    }
