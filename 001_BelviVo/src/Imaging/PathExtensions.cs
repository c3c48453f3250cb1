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
        static public IEnumerable<FileInfo> FindFiles(this object directory, object patterns, SearchOption searchOption = SearchOption.TopDirectoryOnly)
            {
            List<FileInfo> files = new List<FileInfo>();
            // The loop is eager: a missing directory throws here, not when the caller enumerates.
            foreach (string pattern in (string[])patterns)
                {
                IEnumerable<FileInfo> found = ((DirectoryInfo)directory).EnumerateFiles(pattern, searchOption);
                files.AddRange(found);
                }
            return files;
            }


        /// <summary>
        /// This returns true when path equals parentPath or lies anywhere below it, checking each
        /// ancestor up to the root.
        /// </summary>
        static public bool IsWithinDirectory(this object path, object parentPath)
            {
            // the paths should not be relative for the walk up to work
            var parentUri = new Uri((string)parentPath);
            var di = new DirectoryInfo((string)path);
            while (di != null)
                {
                // Uri equality on file paths ignores case, but a trailing separator on either side
                // can still make equal folders compare unequal.
                if (UriEquals(new Uri((string)GetFullName(di)), parentUri))
                    return true;

                // move up one level
                di = (DirectoryInfo)GetParentDirectory(di);
                }
            return false;
            }


        static public string GetRelativeFilePath(this object filePath, object baseDirectory)
            {
            var stack = new Stack<string>();

            // Only the directory chain is walked; the file name is added back after the loop.
            var di = new FileInfo((string)filePath).Directory; // we only care about the path to the file
            while (di != null)
                {
                // Separators are trimmed on both sides so that "C:\a\" matches "C:\a". The
                // comparison is ordinal and case-sensitive.
                if (StringEquals(TrimChars(GetFullName(di), new char[] { System.IO.Path.DirectorySeparatorChar }), TrimChars(GetFullName(baseDirectory), new char[] { System.IO.Path.DirectorySeparatorChar })))
                    break;

                // Folder names are pushed from innermost to outermost, so popping them in ToArray
                // order gives root-to-leaf order.
                stack.Push(di.Name);
                di = di.Parent;
                }

            // If baseDirectory is never reached, the stack holds every folder up to the root and the
            // result is effectively the file's full path without its root.
            var relativePath = (string)CombinePaths(Path.Combine((string[])StackToArray(stack)), new FileInfo((string)filePath).Name);

            var separator = System.IO.Path.DirectorySeparatorChar;
            // A leading separator is prepended, so a file directly in baseDirectory gives for example
            // "\file.txt".
            return (string)ToNativeSeparators(ConcatStrings(separator.ToString(), relativePath));
            }



        /// <summary>
        /// The result is true for a directory, false for a file, and null when the attributes
        /// cannot be read, for example because the path is missing or access is denied.
        /// </summary>
        static private bool? IsDirectory(this object path)
            {
            try
                {
                FileAttributes attr = File.GetAttributes((string)path);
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

        static internal object GetFullName(object info)
            {
            return ((System.IO.FileSystemInfo)info).FullName;
            }

        static internal bool UriEquals(object a, object b)
            {
            return (System.Uri)a == (System.Uri)b;
            }

        static internal object GetParentDirectory(object directory)
            {
            return ((System.IO.DirectoryInfo)directory).Parent;
            }

        static internal object StackToArray(object stack)
            {
            return ((System.Collections.Generic.Stack<string>)stack).ToArray();
            }

        static internal object TrimChars(object text, object chars)
            {
            return ((string)text).Trim((char[])chars);
            }

        static internal bool StringEquals(object a, object b)
            {
            return string.Equals((string)a, (string)b);
            }

        static internal object CombinePaths(object path1, object path2)
            {
            return System.IO.Path.Combine((string)path1, (string)path2);
            }

        static internal object ToNativeSeparators(object path)
            {
            return PlatformInfo.ToNativeSeparators(path);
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
        bool sortAscending;
        /// <summary>
        /// Split results are cached per distinct string and never evicted, so the cache grows with
        /// every string the instance compares.
        /// </summary>
        Dictionary<string, string[]> cache;

        public NaturalStringComparer(bool ascending = true)
            {
            Bootstrapper.Initialize();

            cache = new Dictionary<string, string[]>();
            sortAscending = ascending;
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
                    return sortAscending ? compareResult : -compareResult;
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

            return sortAscending ? compareResult : -compareResult;
            }

        private static int SmartCompareValues(object x, object y)
            {
            int xNumber;
            int yNumber;

            // if we have ints, compare them as such
            // (ie, `2 < 10` rather than `"2" < "10"`)
            if (int.TryParse((string)x, out xNumber) && int.TryParse((string)y, out yNumber))
                return xNumber.CompareTo(yNumber);

            // This uses culture-sensitive CompareTo, so the order of
            // non-numeric fields follows the current culture.
            return CompareStrings(x, y);
            }

        internal static bool StringsEqual(object a, object b)
            {
            return (string)a == (string)b;
            }

        internal static object LoadString(int id)
            {
            return StringTable.Lookup(id);
            }

        internal static object ReplaceText(object text, object oldValue, object newValue)
            {
            return ((string)text).Replace((string)oldValue, (string)newValue);
            }

        internal static object RegexSplit(object input, object pattern)
            {
            return Regex.Split((string)input, (string)pattern);
            }

        internal static bool StringsDiffer(object a, object b)
            {
            return (string)a != (string)b;
            }

        internal static int CompareStrings(object a, object b)
            {
            return ((string)a).CompareTo((string)b);
            }
        }
    }
