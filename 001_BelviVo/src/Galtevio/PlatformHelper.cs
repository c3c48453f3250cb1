/*
 * Detects the operating system once, in the static constructor, and uses it to pick a native
 * library folder and the environment variable that lists library search paths.
 * SetupNativeLibraryPath chains these steps: the application base directory becomes
 * base/<sub-folder>/<platform>, plus a bitness folder on Windows, and that path is appended to the
 * variable. Folder names, variable names and display names are fetched through hHR.fIHj by numeric
 * id, and separator replacement uses four more looked-up texts.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Wj;

namespace Galtevio
{
    internal static class PlatformHelper
    {
        public enum PlatformKind
        {
            Windows = 0,
            Linux = 1,
            MacOS = 2
        }

        /// <summary>
        /// Written only through the private setter, which only the static constructor uses, so it
        /// keeps the detected kind for the life of the process.
        /// </summary>
        private static PlatformKind currentPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static PlatformHelper()
        {
            EnsureInitialized();
            CurrentPlatform = DetectPlatform();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PlatformKind DetectPlatform()
        {
            // Runtimes such as Mono and .NET Core can report PlatformID.Unix on macOS, so a Unix
            // result is refined by the directory probes below.
            PlatformID platform = ((OperatingSystem)GetOSVersion()).Platform;

            if (platform == PlatformID.Unix)
            {
                // The single & evaluates all four probes even after one fails. macOS is chosen
                // only when every probed directory exists; otherwise the result is Linux.
                if (DirectoryExists(hHR.fIHj(31992)) & Directory.Exists((string)GetString(32022)) & DirectoryExists(GetString(32040)) & DirectoryExists(GetString(32056)))
                {
                    return PlatformKind.MacOS;
                }
                return PlatformKind.Linux;
            }

            if (platform == PlatformID.MacOSX)
            {
                return PlatformKind.MacOS;
            }

            // Any other platform ID, such as Win32NT, maps to Windows.
            return PlatformKind.Windows;
        }

        public static PlatformKind CurrentPlatform
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return currentPlatform; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { currentPlatform = value; }
        }

        public static bool Is64BitProcess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetPointerSize() == 8; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLibrarySearchPath(object path)
        {
            object original = path;
            char separator = Path.DirectorySeparatorChar;
            // Separators in the given path are first rewritten to the current directory separator.
            path = ApplySeparator(original, separator.ToString());

            string variable = "";
            switch (CurrentPlatform)
            {
                case PlatformKind.Windows:
                    variable = (string)GetString(32076);
                    break;
                case PlatformKind.Linux:
                    variable = (string)GetString(32122);
                    break;
                case PlatformKind.MacOS:
                    variable = (string)GetString(32088);
                    break;
            }

            // If the variable is unset this value is null, which Concat treats as empty, so the
            // new value starts with the path separator, e.g. :/app/lib on Linux. Existing entries
            // are kept, and repeated calls append the path again.
            object currentValue = GetEnvironmentVariable(variable);
            separator = Path.PathSeparator;
            // Only the current process's environment block is changed.
            SetEnvironmentVariable(variable, string.Concat((string)currentValue, separator.ToString(), (string)path));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNativeLibraryDirectory(object baseDirectory)
        {
            // For example, base /app on Linux gives /app/<sub-folder>/Linux, with the enum name
            // serving as the folder name. On Windows one more folder is added: id 32214 for a
            // 64-bit process and 32204 otherwise.
            object librariesDirectory = CombinePath(baseDirectory, hHR.fIHj(32164));
            PlatformKind platform = GetCurrentPlatform();
            string result = (string)CombinePath(librariesDirectory, platform.ToString());

            if (GetCurrentPlatform() != PlatformKind.Windows)
            {
                return result;
            }

            result = (string)CombinePath(result, GetIs64BitProcess() ? GetString(32214) : GetString(32204));
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetupNativeLibraryPath()
        {
            // Uses AppDomain.BaseDirectory, so the search path does not depend on the current
            // working directory.
            AddLibrarySearchPathFor(GetNativeLibraryDirectoryFor(((AppDomain)GetCurrentDomain()).BaseDirectory));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPlatformName()
        {
            string result = null;
            PlatformKind platform = GetCurrentPlatform();

            // The default branch returns a separate looked-up name for any value outside the three
            // enum members.
            switch (platform)
            {
                case PlatformKind.Windows:
                    result = (string)GetString(32224);
                    break;
                case PlatformKind.Linux:
                    result = (string)GetString(32270);
                    break;
                case PlatformKind.MacOS:
                    result = hHR.fIHj(32242);
                    break;
                default:
                    result = (string)GetString(32292);
                    break;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NormalizeSeparators(this object path)
        {
            object original = path;
            char separator = Path.DirectorySeparatorChar;
            return (string)ApplySeparator(original, separator.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceSeparators(this object text, object separator)
        {
            // The four looked-up texts are replaced in turn, so a later replacement also acts on
            // separators inserted by an earlier one.
            return ((string)ReplaceText(ReplaceText(((string)text).Replace((string)GetString(32302), (string)separator), GetString(27374), separator), GetString(32310), separator)).Replace((string)GetString(27368), (string)separator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized()
        {
            DHI.j5WKhz();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOSVersion()
        {
            return Environment.OSVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path)
        {
            return Directory.Exists((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id)
        {
            return hHR.fIHj(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPointerSize()
        {
            return IntPtr.Size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySeparator(object text, object separator)
        {
            return ReplaceSeparators(text, separator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnvironmentVariable(object name)
        {
            return Environment.GetEnvironmentVariable((string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEnvironmentVariable(object name, object value)
        {
            Environment.SetEnvironmentVariable((string)name, (string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object first, object second)
        {
            return Path.Combine((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static PlatformKind GetCurrentPlatform()
        {
            return CurrentPlatform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIs64BitProcess()
        {
            return Is64BitProcess;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentDomain()
        {
            return AppDomain.CurrentDomain;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNativeLibraryDirectoryFor(object baseDirectory)
        {
            return GetNativeLibraryDirectory(baseDirectory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLibrarySearchPathFor(object path)
        {
            AddLibrarySearchPath(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }
    }
}
