/*
 * Path helpers over loosely typed arguments that are cast to DirectoryInfo, FileInfo or string.
 * They collect files for several search patterns, test whether a path lies at or below a parent
 * directory, and build a base-relative path. GetRelativePath climbs from the file's directory
 * using the small wrappers below and hands its result to PlatformHelper.NormalizeSeparators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Galtevio
{
    internal static class FileSystemExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<FileInfo> GetFiles(this object directory, object patterns, SearchOption option = SearchOption.TopDirectoryOnly)
        {
            // Matches are appended pattern by pattern and duplicates are kept, so a file matched
            // by two patterns appears twice. Every pattern is fully enumerated here, before the
            // method returns.
            var files = new List<FileInfo>();

            foreach (string pattern in (string[])patterns)
            {
                IEnumerable<FileInfo> matches = ((DirectoryInfo)directory).EnumerateFiles(pattern, option);
                files.AddRange(matches);
            }
            return files;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSameOrSubdirectory(this object path, object parent)
        {
            // Both sides are compared as Uri values while the loop climbs Parent until it passes
            // the root. For path /a/b/c and parent /a/b, /a/b/c fails, then /a/b matches and true
            // is returned.
            Uri parentUri = new Uri((string)parent);
            DirectoryInfo directory = new DirectoryInfo((string)path);

            while (directory != null)
            {
                if (new Uri((string)GetFullName(directory)) == parentUri)
                {
                    return true;
                }
                directory = (DirectoryInfo)GetParent(directory);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRelativePath(this object filePath, object baseDirectory)
        {
            Stack<string> parts = new Stack<string>();
            DirectoryInfo directory = (DirectoryInfo)GetDirectory(new FileInfo((string)filePath));

            // A name is pushed until a directory's full name, trimmed of separators at both ends,
            // equals the base's. If the base is never met, the walk runs to the root and every
            // name is kept.
            while (directory != null
                && !AreEqual(TrimChars(directory.FullName, new char[] { Path.DirectorySeparatorChar }), TrimChars(GetFullName(baseDirectory), new char[] { Path.DirectorySeparatorChar })))
            {
                parts.Push((string)GetName(directory));
                directory = directory.Parent;
            }

            // Stack.ToArray lists the last pushed name first, which restores top-down order. For
            // /base/x/y/f.txt with base /base, y and then x are pushed, giving x/y/f.txt. A file
            // directly in the base gives f.txt.
            string relativePath = Path.Combine(Path.Combine(parts.ToArray()), new FileInfo((string)filePath).Name);
            char separator = Path.DirectorySeparatorChar;
            return (string)NormalizeSeparators(ConcatStrings(separator.ToString(), relativePath));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool? IsDirectory(this object path)
        {
            // Returns true or false from the Directory attribute, or null when the attributes
            // cannot be read, for instance for a missing path.
            try
            {
                var fileAttributes = File.GetAttributes((string)path);
                var result = false;
                if ((fileAttributes & FileAttributes.Directory) != 0)
                {
                    result = true;
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFullName(object info)
        {
            return ((FileSystemInfo)info).FullName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetParent(object directory)
        {
            return ((DirectoryInfo)directory).Parent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDirectory(object file)
        {
            return ((FileInfo)file).Directory;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimChars(object text, object chars)
        {
            return ((string)text).Trim((char[])chars);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object first, object second)
        {
            return string.Equals((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetName(object info)
        {
            return ((FileSystemInfo)info).Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object NormalizeSeparators(object path)
        {
            return PlatformHelper.NormalizeSeparators(path);
        }
    }
}
