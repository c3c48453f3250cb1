/*
 * Path helpers built on System.IO: they collect files that match several search patterns, test
 * whether a path lies inside a directory, and build a file's path relative to a base directory.
 * Arguments are typed as object and cast inside, so passing the wrong runtime type raises
 * InvalidCastException when the method runs, not a compile error. The public methods walk
 * directory trees upward through DirectoryInfo.Parent. They use the small wrappers at the end of
 * the class for FullName, Parent, Directory, Name, trimming and concatenation.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace id
{
    internal static class FileSystemExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IEnumerable<FileInfo> EnumerateFilesByPatterns(this object directory, object patterns, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            List<FileInfo> list = new List<FileInfo>();
            string[] array = (string[])patterns;
            for (int i = 0; i < array.Length; i++)
            {
                string searchPattern = array[i];
                IEnumerable<FileInfo> collection = ((DirectoryInfo)directory).EnumerateFiles(searchPattern, searchOption);
                list.AddRange(collection);
            }
            return list;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsWithinDirectory(this object path, object directory)
        {
            Uri uri = new Uri((string)directory);
            DirectoryInfo directoryInfo = new DirectoryInfo((string)path);
            while (directoryInfo != null)
            {
                if (new Uri((string)GetFullName(directoryInfo)) == uri)
                {
                    return true;
                }
                directoryInfo = (DirectoryInfo)GetParent(directoryInfo);
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetRelativePath(this object filePath, object baseDirectory)
        {
            Stack<string> parts = new Stack<string>();
            DirectoryInfo directoryInfo = (DirectoryInfo)GetDirectory(new FileInfo((string)filePath));
            // If the base is never matched, the loop runs past the root and every ancestor name is
            // pushed.
            while (directoryInfo != null)
            {
                if (string.Equals((string)TrimChars(GetFullName(directoryInfo), new char[]
                {
                    Path.DirectorySeparatorChar
                }), ((FileSystemInfo)baseDirectory).FullName.Trim(new char[]
                {
                    Path.DirectorySeparatorChar
                })))
                {
                    break;
                }
                parts.Push(directoryInfo.Name);
                directoryInfo = (DirectoryInfo)GetParent(directoryInfo);
            }
            string text = Path.Combine(Path.Combine(parts.ToArray()), (string)GetName(new FileInfo((string)filePath)));
            char c = Path.DirectorySeparatorChar;
            return gKc.Iir(Concat(c.ToString(), text));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool? IsDirectory(this object path)
        {
            bool? result;
            try
            {
                if ((File.GetAttributes((string)path) & FileAttributes.Directory) != (FileAttributes)0)
                {
                    result = new bool?(true);
                }
                else
                {
                    result = new bool?(false);
                }
            }
            catch
            {
                result = null;
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFullName(object info)
        {
            return ((FileSystemInfo)info).FullName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetParent(object directory)
        {
            return ((DirectoryInfo)directory).Parent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDirectory(object file)
        {
            return ((FileInfo)file).Directory;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object TrimChars(object text, object chars)
        {
            return ((string)text).Trim((char[])chars);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetName(object info)
        {
            return ((FileSystemInfo)info).Name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concat(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }
    }
}
