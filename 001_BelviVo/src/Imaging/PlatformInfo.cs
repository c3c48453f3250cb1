/*
 * Detects the host operating system once, in the static constructor, and caches it in
 * currentPlatform, so every later platform query reads that stored value instead of detecting
 * again. Detection starts from Environment.OSVersion.Platform, and a Unix result counts as macOS
 * only when four string-table folders all exist. The cached platform then picks the native library
 * file name, the native subdirectory under a base folder, and the environment variable that
 * AddToPath appends to. Separator handling replaces several string-table tokens with one chosen
 * separator.
 */
using System;
using System.IO;

namespace Imaging
    {
    internal static class PlatformInfo
        {
        /// <summary>
        /// Written only through SetCurrentPlatform from the static constructor, so it holds one
        /// value for the life of the process.
        /// </summary>
        private static OperatingSystemKind currentPlatform;

        static PlatformInfo()
            {
            // Bootstrapper.Initialize runs before detection, so it comes ahead of the string-table
            // lookups that DetectPlatform makes.
            InitializePlatformState();
            SetCurrentPlatform(GetDetectedPlatform());
            }

        //evaluate platform
        static private OperatingSystemKind DetectPlatform()
            {
            // Reads the PlatformID from Environment.OSVersion; only Unix and MacOSX get special
            // handling below.
            PlatformID platformId = GetPlatformId(GetOSVersion());

            // a Unix platform with these folders present is treated as macOS
            if (platformId == PlatformID.Unix)
                {
                // The single & evaluates all four DirectoryExists calls even after one is false,
                // and the result is MacOS only if every folder exists; otherwise the Unix host is
                // Linux.
                if (DirectoryExists(LoadStringResource(6118)) & DirectoryExists(StringTable.Lookup(6148)) & DirectoryExists(StringTable.Lookup(6166)) & DirectoryExists(LoadStringResource(6182)))
                    return OperatingSystemKind.MacOS;
                return OperatingSystemKind.Linux;
                }

            if (platformId == PlatformID.MacOSX)
                return OperatingSystemKind.MacOS;

            // Any other PlatformID, such as Win32NT, falls through to Windows.
            return OperatingSystemKind.Windows;
            }

        static public OperatingSystemKind CurrentPlatform()
            {
            return currentPlatform;
            }

        static private void SetCurrentPlatform(OperatingSystemKind platform)
            {
            currentPlatform = platform;
            }

        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this reflects the running
        /// process rather than the OS.
        /// </summary>
        static public bool Is64Bit()
            {
            // bitness of the running process
            return (System.IntPtr.Size == 8);
            }

        //append a directory to the platform's library search variable
        static public void AddToPath(object directory)
            {
            // DetectPlatform yields only the three named kinds, so one of the switch cases below
            // always replaces the empty envName.
            string envName;

            // now replace path separators
            directory = ReplaceSeparatorChars(directory, Path.DirectorySeparatorChar.ToString());
            envName = "";

            switch (GetCurrentPlatform())
                {
                case OperatingSystemKind.Windows:
                    envName = (string)LoadStringResource(6202);
                    break;
                case OperatingSystemKind.Linux:
                    envName = (string)LoadStringResource(6248);
                    break;
                case OperatingSystemKind.MacOS:
                    envName = (string)LoadStringResource(6214);
                    break;
                }

            // Appends Path.PathSeparator and the directory to the current value, e.g. "A" plus ':'
            // plus "B" gives "A:B"; string.Concat treats an unset (null) variable as empty, and
            // the two-argument SetEnvironmentVariable changes only this process's environment.
            WriteEnvironmentVariable(envName, JoinThreeStrings(ReadEnvironmentVariable(envName), Path.PathSeparator.ToString(), directory));
            }

        static public string BuildNativeDirectory(object baseDirectory)
            {
            string retval;

            // Builds baseDirectory, then a string-table folder, then the enum name from ToString,
            // e.g. "Linux" or "MacOS".
            retval = (string)CombinePathParts(CombinePathParts(baseDirectory, LoadStringResource(6290)), CurrentPlatform().ToString());

            // only Windows distinguishes the bitness folder
            if (GetCurrentPlatform() == OperatingSystemKind.Windows)
                retval = (string)CombinePathParts(retval, Is64Bit() ? LoadStringResource(6340) : LoadStringResource(6330));

            return retval;
            }

        static public void AddAppDirectoryToPath()
            {
            // Chains AppDomain base directory, BuildNativeDirectory and AddToPath, so the native
            // folder for this platform and bitness joins the library search variable.
            AddNativeDirectoryToPath(ResolveNativeDirectory(GetBaseDirectory(GetAppDomain())));
            }

        public enum OperatingSystemKind
            {
            /// <summary>
            /// Microsoft Windows OS
            /// </summary>
            Windows = 0,
            /// <summary>
            /// Linux (any flavor)
            /// </summary>
            Linux = 1,
            /// <summary>
            /// Apple macOS (OSX)
            /// </summary>
            MacOS = 2
            }

        static public string GetNativeLibraryFileName()
            {
            string retval;

            retval = null;
            // Each platform kind maps to its own string-table file name, and default covers values
            // outside the three kinds.
            switch (GetCurrentPlatform())
                {
                case OperatingSystemKind.Windows:
                    retval = (string)LoadStringResource(6350);
                    break;
                case OperatingSystemKind.Linux:
                    retval = (string)LoadStringResource(6396);
                    break;
                case OperatingSystemKind.MacOS:
                    retval = (string)LoadStringResource(6368);
                    break;
                default:
                    retval = (string)LoadStringResource(6418);
                    break;
                }

            return retval;
            }

        /// <summary>
        /// This only rewrites separator characters to the native one; it
        /// trims nothing.
        /// </summary>
        static public string ToNativeSeparators(this object path)
            {
            // Passes the native DirectorySeparatorChar as the replacement, so every token
            // NormalizePathSeparators knows becomes that character.
            return (string)ReplaceSeparatorChars(path, System.IO.Path.DirectorySeparatorChar.ToString());
            }

        static public string NormalizePathSeparators(this object path, object separator)
            {
            // Four Replace calls run in sequence, each on the output of the one before, and each
            // swaps one string-table token for separator.
            return (string)ReplaceAllText(ReplaceAllText(ReplaceAllText(((string)path)
                          .Replace((string)LoadStringResource(6428), (string)separator),
                          LoadStringResource(594), separator),
                          StringTable.Lookup(6436), separator),
                          StringTable.Lookup(6444), separator);
            }

        static internal void InitializePlatformState()
            {
            Bootstrapper.Initialize();
            }

        static internal OperatingSystemKind GetDetectedPlatform()
            {
            // Runs full detection each time it is called, while CurrentPlatform only returns the
            // cached result.
            return DetectPlatform();
            }

        static internal object GetOSVersion()
            {
            return System.Environment.OSVersion;
            }

        static internal PlatformID GetPlatformId(object osVersion)
            {
            return ((System.OperatingSystem)osVersion).Platform;
            }

        static internal object LoadStringResource(int id)
            {
            return StringTable.Lookup(id);
            }

        static internal bool DirectoryExists(object path)
            {
            return System.IO.Directory.Exists((string)path);
            }

        static internal object ReplaceSeparatorChars(object path, object separator)
            {
            // Forwards to NormalizePathSeparators, so AddToPath and ToNativeSeparators share the
            // same token list.
            return NormalizePathSeparators(path, separator);
            }

        static internal OperatingSystemKind GetCurrentPlatform()
            {
            // Returns the cached value from the static constructor and does no detection.
            return CurrentPlatform();
            }

        static internal object ReadEnvironmentVariable(object name)
            {
            return System.Environment.GetEnvironmentVariable((string)name);
            }

        static internal object JoinThreeStrings(object first, object second, object third)
            {
            return string.Concat((string)first, (string)second, (string)third);
            }

        static internal void WriteEnvironmentVariable(object name, object value)
            {
            System.Environment.SetEnvironmentVariable((string)name, (string)value);
            }

        static internal object CombinePathParts(object path1, object path2)
            {
            return System.IO.Path.Combine((string)path1, (string)path2);
            }

        static internal object GetAppDomain()
            {
            return System.AppDomain.CurrentDomain;
            }

        static internal object GetBaseDirectory(object domain)
            {
            return ((System.AppDomain)domain).BaseDirectory;
            }

        static internal object ResolveNativeDirectory(object baseDirectory)
            {
            return BuildNativeDirectory(baseDirectory);
            }

        static internal void AddNativeDirectoryToPath(object directory)
            {
            AddToPath(directory);
            }

        static internal object ReplaceAllText(object text, object oldValue, object newValue)
            {
            return ((string)text).Replace((string)oldValue, (string)newValue);
            }
        }
    }
