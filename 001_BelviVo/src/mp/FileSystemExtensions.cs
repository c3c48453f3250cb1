/*
 * Extension helpers over directories and paths; arguments arrive as object and are cast to
 * DirectoryInfo, FileInfo, string or string[]. EnumerateFilesByPatterns merges the results of
 * several search patterns into one list. IsWithinDirectory climbs from a path through its parents,
 * comparing each one with a target directory as a Uri. GetRelativePath climbs from a file's
 * directory up to a base directory, stacking the names it passes, then rebuilds them into a path
 * that starts with a separator. The main methods do their casts and library calls through the
 * one-line wrappers at the end.
 */
namespace mp {
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

 

internal static class FileSystemExtensions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<FileInfo> EnumerateFilesByPatterns(this object directory, object patterns,
        SearchOption searchOption = SearchOption.TopDirectoryOnly)
    { 
        // Results are appended in pattern order with no deduplication, so a file that matches two
        // patterns is listed twice; an empty pattern array yields an empty list.
        var output = new List<FileInfo>();
        foreach (var strPattern in (string[])patterns)
        {
            // EnumerateFiles is lazy, but AddRange consumes it at once, so all enumeration is
            // finished before the method returns.
            var eiFileInfos = ((DirectoryInfo)directory).EnumerateFiles(strPattern, searchOption);
            output.AddRange(eiFileInfos);
        } 
        return output;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsWithinDirectory(this object path, object directory)
    { 
        // The directory string must form an absolute URI, or the Uri constructor throws.
        var uriPath = new Uri((string)directory);
        var diDirectoryInfo = new DirectoryInfo((string)path);
        while (true)
        {
            // The root's Parent is null, so the climb ends with false once the root has been
            // checked; for example, path /a/b/c against /a tests /a/b/c, then /a/b, then /a and
            // returns true.
            if (diDirectoryInfo == null) { return false; }
            if (new Uri(((string)GetFullName(diDirectoryInfo))) == uriPath) { return true; }
            diDirectoryInfo = (DirectoryInfo)GetParent(diDirectoryInfo); 
        } 
    }

     
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRelativePath(this object file, object baseDirectory)
    { 
        // Names are pushed from the deepest directory upward; Stack.ToArray returns them in pop
        // order, so the outermost name comes first.
        var oiStackPath = new Stack<string>();
        var diDestination = new FileInfo((string)file).Directory;
        string strResult = default;
        while (true)
        {
            // If no ancestor matches the base, every ancestor up to and including the root is
            // stacked.
            if (diDestination == null) { break; }

            // Both sides are trimmed of separators so a trailing separator does not matter;
            // string.Equals is ordinal and case-sensitive; baseDirectory must be a FileSystemInfo,
            // not a string, because GetFullName casts it.
            if (!StringsEqual(TrimChars(GetFullName(diDestination), new[] { Path.DirectorySeparatorChar }),
                    ((string)GetFullName(baseDirectory)).Trim(Path.DirectorySeparatorChar)))
            {
                oiStackPath.Push((string)GetName(diDestination));
                diDestination = diDestination.Parent;
                continue;
            }

            break;
        } 
        // Example: file /base/x/y/f.txt with base /base stacks y then x, combines them to x/y,
        // appends f.txt and returns /x/y/f.txt; a file directly in the base leaves the stack
        // empty, Path.Combine gives an empty string, and the result is /f.txt.
        strResult = Path.Combine((string)CombinePaths(StackToArray(oiStackPath)), (string)GetName(
            new FileInfo((string)file)));
        var cSeparator = Path.DirectorySeparatorChar;
        // The leading separator is added before ToPlatformSeparators, so every slash in the result
        // ends up as the platform separator.
        return ((string)Concat(cSeparator.ToString(), strResult)).ToPlatformSeparators();
    }
    /// <summary>
    /// Returns null when File.GetAttributes throws (for example on a missing path); otherwise true
    /// only if the Directory flag is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool? IsDirectory(this object path)
    {
        try
        {
            var faAttributes = File.GetAttributes((string)path);
            bool isDirectory = false;
            if ((faAttributes & FileAttributes.Directory) != 0)
                isDirectory = true;
            return isDirectory;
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
    internal static bool UrisEqual(object first, object second)
        { 
            return (Uri)first == (Uri)second; 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetParent(object directory)
        { 
            return ((DirectoryInfo)directory).Parent; 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object TrimChars(object text, object chars)
        { 
            return ((string)text).Trim((char[])chars); 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool StringsEqual(object first, object second)
        { 
            // Ordinal, case-sensitive comparison.
            return string.Equals((string)first, (string)second); 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetName(object info)
        { 
            return ((FileSystemInfo)info).Name; 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object StackToArray(object stack)
        { 
            return ((Stack<string>)stack).ToArray(); 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object CombinePaths(object parts)
        { 
            return Path.Combine((string[])parts); 
        }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object Concat(object first, object second)
        { 
            return string.Concat((string)first, (string)second); 
        }
}
}
