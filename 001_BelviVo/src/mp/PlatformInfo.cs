/*
 * Detects the operating system once in the static constructor, after an initialization call, and
 * stores it in currentSystem, which the other members read through CurrentSystem or
 * GetCurrentSystem. From that value it builds a native-library directory under the application's
 * base directory: a fixed subfolder, then the OS name, then on Windows a subfolder chosen by
 * process bitness. RegisterNativeLibraryDirectory appends that directory to an environment
 * variable chosen per OS. It also maps the OS to a platform string and rewrites path separators.
 * The many one-line internal methods just wrap single casts or library calls for these steps.
 */
namespace mp
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    
    internal static class PlatformInfo
    {
        public enum OperatingSystemKind
        {
            Windows,
            Linux,
            MacOS
        }

        
        /// <summary>
        /// Written only by the static constructor through SetCurrentSystem, before any member can
        /// read it.
        /// </summary>
        private static OperatingSystemKind currentSystem;
        /// <summary>
        /// The runtime runs this once, before the type is first used; InitializeRuntime is called
        /// before detection, and an exception here leaves the type unusable with
        /// TypeInitializationException.
        /// </summary>
        static PlatformInfo()
        {
            InitializeRuntime();
            SetCurrentSystem(DetectOperatingSystem());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OperatingSystemKind DetectOperatingSystem()
        { 
            var osPlatform = GetPlatform(GetOSVersion());
            // On a Unix platform, macOS is chosen only if one directory exists and all three
            // further directories exist; the single & evaluates all three checks; otherwise the
            // result is Linux.
            if (osPlatform == PlatformID.Unix)
            {
                if (Directory.Exists((string)GetText(38396)))
                    if (DirectoryExists(GetText(38426)) & DirectoryExists(GetText(38444)) & DirectoryExists(GetText(38460)))
                        return OperatingSystemKind.MacOS;
                return OperatingSystemKind.Linux;
            }
            
            // Any platform value other than Unix or MacOSX, not only Win32NT, maps to Windows.
            if (osPlatform == PlatformID.MacOSX)
            return OperatingSystemKind.MacOS;
            return OperatingSystemKind.Windows;
        }
        
        public static OperatingSystemKind CurrentSystem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return currentSystem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { currentSystem = value; }
        }
        
        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this reflects the
        /// process, not the OS.
        /// </summary>
        public static bool Is64BitProcess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetPointerSize() == 8; }
        }

        /// <summary>
        /// Normalizes separators in the path, picks the variable name for the current OS, and
        /// appends the path after Path.PathSeparator (';' on Windows, ':' elsewhere). If the
        /// variable is unset, the null value concatenates as empty, so the result begins with the
        /// separator. Each call appends again, and the change affects only the current process's
        /// environment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLibraryPath(object path)
        {
            path = ReplaceSeparators(path, Path.DirectorySeparatorChar.ToString());
            string envPath;
            switch (GetCurrentSystem())
            {
                case OperatingSystemKind.Windows:
                    envPath = (string)GetText(38480);
                    break;
                case OperatingSystemKind.Linux:
                    envPath = (string)GetText(38526);
                    break;
                case OperatingSystemKind.MacOS:
                    envPath = (string)GetText(38492);
                    break;
                default:
                    envPath = "";
                    break;
            }
            Environment.SetEnvironmentVariable(envPath, Environment.GetEnvironmentVariable(envPath) + Path.PathSeparator + (string)path); 
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static string GetNativeLibraryDirectory(object baseDirectory)
        {
            // Example: base B with fixed subfolder F gives B/F/Linux on Linux, and B/F/Windows
            // plus a bitness subfolder on Windows; enum ToString supplies the member name.
            string r = (string)CombinePath(baseDirectory, GetText(38568));
            r = (string)CombinePath(r, GetCurrentSystem().ToString());
            if (GetCurrentSystem() == OperatingSystemKind.Windows)
            {
                r = (string)CombinePath(r, GetIs64BitProcess() ? (string)(GetText(38618)) : (string)(GetText(38608)));
            }
            return r;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static void RegisterNativeLibraryDirectory()
        {
            // Chains the AppDomain base directory through GetNativeLibraryDirectory into
            // AddLibraryPath.
            ExtendLibraryPath(ResolveLibraryDirectory(GetBaseDirectory(GetCurrentDomain())));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPlatformString()
        {
            string s = null;
            // Each of the three enum members has its own string; default is reached only for a
            // value outside the enum.
            switch (CurrentSystem)
            {
                case OperatingSystemKind.Windows:
                    s = (string)GetText(38628);
                    break;
                case OperatingSystemKind.Linux:
                    s = (string)GetText(38674);
                    break;
                case OperatingSystemKind.MacOS:
                    s = (string)GetText(38646);
                    break;
                default:
                    s = (string)GetText(38696);
                    break;
            }

            return s;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToPlatformSeparators(this object path)
        {
            // Passes the platform's DirectorySeparatorChar as the target for ReplaceSeparators.
            var cSeparator = Path.DirectorySeparatorChar;
            return (string)ApplySeparator(path, cSeparator.ToString());
        }

        
        /// <summary>
        /// The four Replace calls run in sequence, each on the previous result, so the order of the
        /// replacements is part of the outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceSeparators(this object path, object separator)
        {
            // change slashes in paths to the given separator
            return (string)ReplaceText(ReplaceText(ReplaceText(ReplaceText(path, GetText(38706), separator), GetText(34014), separator), GetText(38714), separator), GetText(34008), separator);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        { 
            A6T.UDGQfz();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCurrentSystem(PlatformInfo.OperatingSystemKind system)
        { 
            CurrentSystem = system;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOSVersion()
        { 
            return Environment.OSVersion;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static PlatformID GetPlatform(object osVersion)
        { 
            return ((OperatingSystem)osVersion).Platform;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetText(int id)
        { 
            return B6X.rmQz(id);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path)
        { 
            return Directory.Exists((string)path);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPointerSize()
        { 
            return IntPtr.Size;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static OperatingSystemKind GetCurrentSystem()
        { 
            return CurrentSystem;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object first, object second)
        { 
            return Path.Combine((string)first, (string)second);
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
        internal static object GetBaseDirectory(object domain)
        { 
            return ((AppDomain)domain).BaseDirectory;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveLibraryDirectory(object baseDirectory)
        { 
            return GetNativeLibraryDirectory(baseDirectory);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExtendLibraryPath(object path)
        { 
            AddLibraryPath(path);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySeparator(object path, object separator)
        { 
            return ReplaceSeparators(path, separator);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue)
        { 
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }
    }
}
