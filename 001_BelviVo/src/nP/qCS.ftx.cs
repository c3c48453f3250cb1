/*
 * Provides file-system path helpers, a natural-order string comparer, and a process-wide record of
 * the host operating system. The comparer splits each string into parts with a regular expression
 * and caches the split per string. It compares parts as integers when both parse and as text
 * otherwise. RuntimePlatform's static constructor detects the OS once, and the library-path
 * helpers branch on that stored value. Many helpers take object parameters and cast them, so a
 * wrong runtime type fails with InvalidCastException at the cast.
 */
using System.Collections.Generic;

using System.IO;

using System;

using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace nP;

internal static class PathExtensions
{
    /// <summary>
    /// Runs each pattern as a separate enumeration and collects all results eagerly into one list,
    /// in pattern order, so a file matching two patterns appears twice. The directory must be a
    /// DirectoryInfo and patterns a string array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<FileInfo> EnumerateFilesByPatterns(this object directory, object patterns, System.IO.SearchOption searchOption = System.IO.SearchOption.TopDirectoryOnly)
    {
        List<FileInfo> files = new List<FileInfo>();

        foreach (String pattern in (String[])patterns)
            {
var matches = ((DirectoryInfo)directory).EnumerateFiles(pattern, searchOption);
files.AddRange(matches);
}

return files;
}

    /// <summary>
    /// Walks from path up through each parent and compares each full name, as a Uri, with the
    /// ancestor. A path equal to the ancestor counts as within it, and reaching the root without a
    /// match returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsWithinDirectory(this object path, object ancestorPath)
{
Uri ancestorUri = new Uri((String)ancestorPath);

DirectoryInfo current = new DirectoryInfo((String)path);

while (current != null)
    {
if (new Uri((String)GetFullName(current)) == ancestorUri)
    return true;

current = (DirectoryInfo)GetParent(current);
}

return false;
}

    /// <summary>
    /// Walks up from the file's directory until its full name matches the base's, with separators
    /// trimmed from both ends before comparing. baseDirectory must be a FileSystemInfo.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRelativePath(this object path, object baseDirectory)
{
Stack<String> segments = new Stack<String>();

DirectoryInfo current = new FileInfo((String)path).Directory;

while (current != null)
    {
    if (String.Equals(current.FullName.Trim(System.IO.Path.DirectorySeparatorChar), ((String)GetFullName(baseDirectory)).Trim(System.IO.Path.DirectorySeparatorChar)))
        break;

    // Push then ToArray yields the last pushed, outermost name first, so segments come out
    // root-to-leaf. Example: file /base/a/b/f.txt with base /base pushes b then a, giving
    // a/b/f.txt.
    segments.Push(current.Name);

    current = current.Parent;
}

// With no segments, Path.Combine of an empty array gives an empty string, so a file directly in
// the base yields just its name. If the base is never reached, the loop runs to the root and keeps
// every directory name on the way.
String relativePath = Path.Combine(Path.Combine(segments.ToArray()), new FileInfo((String)path).Name);

// A leading separator is added, so the example becomes /a/b/f.txt before separators are
// normalized.
return RuntimePlatform.NormalizeSeparators(System.IO.Path.DirectorySeparatorChar.ToString() + relativePath);
}

    /// <summary>
    /// Returns the Directory attribute flag, and null when GetAttributes throws, for example for a
    /// missing path.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Nullable<bool> IsDirectory(this object path)
{
try
    {
FileAttributes attributes = File.GetAttributes((String)path);

bool isDirectory = false;

if ((attributes & FileAttributes.Directory) != 0)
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
    internal static object GetParent(object directory)
{

return ((DirectoryInfo)directory).Parent;
}
}

internal class NaturalStringComparer : IComparer<String>
{
    /// <summary>
    /// When false, every result is negated, which reverses the order.
    /// </summary>
    private Boolean ascending;

    /// <summary>
    /// Holds split parts per input string, so each distinct string is split once per comparer
    /// instance. Nothing removes entries, so the cache grows with the number of distinct strings
    /// compared.
    /// </summary>
    private Dictionary<String, String[]> partsCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public NaturalStringComparer(Boolean ascending = true)
    {
wqj.KAwEMz();

partsCache = new Dictionary<String,
        String[]>();

this.ascending = ascending;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    int IComparer<String>.Compare(String x, String y)
{
// Equal strings, including two nulls, return 0 before any lookup. A single null reaches
// TryGetValue, which throws for a null key.
if (AreEqual(x, y))
    return 0;

if (!partsCache.TryGetValue(x, out String[] xParts))
    {
// A looked-up text is removed, then the rest is split by a pattern. y goes through the same two
// steps via the helper methods.
xParts = Regex.Split(((String)ReplaceText(x, GqN.tDvw(588), "")), (String)GqN.tDvw(16214));

partsCache.Add(x, xParts);
}

if (!partsCache.TryGetValue(y, out String[] yParts))
    {
yParts = (String[])SplitParts(ReplaceText(y, GqN.tDvw(588), ""), GqN.tDvw(16214));

partsCache.Add(y, yParts);
}

int result;

for(int index = 0; index < xParts.Length && index < yParts.Length; index++)
    {
// Parts are compared left to right, and the first pair that differs decides the result.
if (xParts[index] != yParts[index])
    {
result = CompareParts(xParts[index], yParts[index]);

if (ascending)
    return result;
else
    return -result;
}
}

// When all shared parts match, the string with more parts compares lower. For example, x with 3
// parts against y with 2 gives -1 when ascending.
if (yParts.Length > xParts.Length)
    result = 1;
else if (xParts.Length > yParts.Length)
    result = -1;
else
    result = 0;

if (ascending)
    return result;
else
    return -result;
}

    /// <summary>
    /// Numbers are compared only when both parts parse as int; otherwise the parts are compared as
    /// culture-sensitive text. So "10" against "9" compares 10 with 9 and is greater, although as
    /// text "10" sorts before "9".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int ComparePart(object left, object right)
{
if (!int.TryParse((String)left,
        out int leftNumber))
    return CompareText(left, right);

if (!int.TryParse((String)right,
        out int rightNumber))
    return ((String)left).CompareTo((String)right);

return leftNumber.CompareTo(rightNumber);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool AreEqual(object left, object right)
{
return (String)left == (String)right;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ReplaceText(object text, object oldValue, object newValue)
{
return ((String)text).Replace((String)oldValue, (String)newValue);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object SplitParts(object text, object pattern)
{
return Regex.Split((String)text,
    (String)pattern);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int CompareParts(object left, object right)
{
return ComparePart(left,
        right);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int CompareText(object left, object right)
{
return ((String)left).CompareTo((String)right);
}
};

internal static class RuntimePlatform
{
    public enum OperatingSystemKind
{
    Windows,
    
    Linux,
    
    MacOS
}

    /// <summary>
    /// Set once by the static constructor through SetCurrent, since the Current setter is private.
    /// </summary>
    private static RuntimePlatform.OperatingSystemKind currentSystem;

    /// <summary>
    /// A static constructor runs before first use of any member, so Current is already set when any
    /// helper reads it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static RuntimePlatform()
{
InitializeRuntime();

SetCurrent(DetectOperatingSystem());
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static RuntimePlatform.OperatingSystemKind DetectOperatingSystem()
{
// MacOSX maps directly to MacOS. Unix maps to MacOS only when all four looked-up directories
// exist, and to Linux otherwise. Every other platform ID falls through to Windows.
switch (GetPlatform(GetOSVersion()))
    {
case System.PlatformID.MacOSX:
    return RuntimePlatform.OperatingSystemKind.MacOS;

case PlatformID.Unix:
// The non-short-circuit & evaluates all four existence checks even after one fails.
if (DirectoryExists(GqN.tDvw(16234))
    & Directory.Exists((String)GetString(16264))
    & DirectoryExists((String)GetString(16282))
    & DirectoryExists((String)GetString(16298)))
    return RuntimePlatform.OperatingSystemKind.MacOS;
else
    return RuntimePlatform.OperatingSystemKind.Linux;
}

return RuntimePlatform.OperatingSystemKind.Windows;
}

    public static RuntimePlatform.OperatingSystemKind Current
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
return currentSystem;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private set
    {
currentSystem = value;
}
}

    public static bool Is64BitProcess
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
// IntPtr is 8 bytes in a 64-bit process and 4 bytes in a 32-bit one.
return IntPtr.Size == 8;
}
}

    /// <summary>
    /// Rewrites the directory's separators, then appends it to an OS-specific search variable for
    /// the current process. All three enum values are handled, so variableName is never left empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddLibrarySearchPath(object directory)
{
directory = ApplySeparator(directory, System.IO.Path.DirectorySeparatorChar.ToString());

String variableName = "";

switch (GetCurrent())
    {
case RuntimePlatform.OperatingSystemKind.Windows:
    variableName = (String)GetString(16318);

break;

case OperatingSystemKind.MacOS:
variableName = GqN.tDvw(16330);

break;

case RuntimePlatform.OperatingSystemKind.Linux:
variableName = GqN.tDvw(16364);

break;
}

var currentValue = System.Environment.GetEnvironmentVariable(variableName);

var separator = System.IO.Path.PathSeparator.ToString();

// A null current value concatenates as empty. An unset variable on Linux therefore becomes ":"
// followed by the directory.
SetEnvironmentVariable(variableName,
        Concat(currentValue, separator, directory));
}

    /// <summary>
    /// Combines baseDirectory, a fixed subfolder and the enum name (Windows, Linux or MacOS). On
    /// Windows, a further subfolder chosen by process bitness is appended.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static String GetNativeLibraryDirectory(object baseDirectory)
{
var libraryDirectory = (String)CombinePath(CombinePath(baseDirectory,
        GetString(16406)), Current.ToString());

if (GetCurrent() == OperatingSystemKind.Windows)
    {
if (Is64Bit())
    libraryDirectory = Path.Combine(libraryDirectory, (String)GetString(16456));
else
    libraryDirectory = Path.Combine(libraryDirectory, (String)GetString(16446));
}

return libraryDirectory;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterNativeLibraryDirectory()
{
// Each call appends again, so repeated calls add duplicate entries to the variable.
AddSearchPath((String)GetNativeLibraryDirectory(GetBaseDirectory(GetCurrentDomain())));
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPlatformName()
{
String name = null;

switch (GetCurrent())
    {
case OperatingSystemKind.MacOS:
name = (String)GetString(16484);

break;

case OperatingSystemKind.Linux:
name = (String)GetString(16512);

break;

case OperatingSystemKind.Windows:
name = (String)GetString(16466);

break;

// Covers any value outside the three enum members.
default:
name = (String)GetString(16534);

break;
}

return name;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static String NormalizeSeparators(this object path)
{
return (String)ApplySeparator(path, System.IO.Path.DirectorySeparatorChar.ToString());
}

    /// <summary>
    /// Applies four replacements in sequence, each mapping a looked-up text to separator. Later
    /// replacements see the output of earlier ones.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ReplaceSeparators(this object path, object separator)
{
return (String)ReplaceText(ReplaceText(((String)ReplaceText(path, (String)GetString(16544), separator)).Replace((String)GetString(594), (String)separator), (String)GetString(16552), separator), (String)GetString(11830), separator);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void InitializeRuntime()
{
wqj.KAwEMz();
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetCurrent(RuntimePlatform.OperatingSystemKind system)
{
Current = system;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetOSVersion()
{
return System.Environment.OSVersion;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static PlatformID GetPlatform(object osVersion)
{
return ((System.OperatingSystem)osVersion).Platform;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool DirectoryExists(object path)
{
return System.IO.Directory.Exists((String)path);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetString(int id)
{
return GqN.tDvw(id);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ApplySeparator(object path, object separator)
{
return ReplaceSeparators(path, separator);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static RuntimePlatform.OperatingSystemKind GetCurrent()
{
return RuntimePlatform.Current;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object Concat(object first, object second, object third)
{
return (String)first + (String)second + (String)third;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetEnvironmentVariable(object name, object value)
{
System.Environment.SetEnvironmentVariable((String)name,
        (String)value);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object CombinePath(object first, object second)
{
return System.IO.Path.Combine((String)first,
        (String)second);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool Is64Bit()
{return (RuntimePlatform.Is64BitProcess);}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCurrentDomain()
{
return System.AppDomain.CurrentDomain;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetBaseDirectory(object domain)
{
return ((AppDomain)domain).BaseDirectory;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void AddSearchPath(object directory)
{
AddLibrarySearchPath(directory);
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ReplaceText(object text, object oldValue, object newValue)
{
return ((String)text).Replace((String)oldValue, (String)newValue);
}
}
