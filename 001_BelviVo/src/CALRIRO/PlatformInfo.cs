/*
 * Detects the operating system once, in the static constructor, and caches the answer in the
 * platform field, which v46 and GetCurrentPlatform return to every other member. W44 chains the
 * main steps: the app domain's base directory goes to F4N to build a per-platform,
 * per-architecture folder path, and W4I appends that path to a platform-specific environment
 * variable of the current process. The internal helpers each wrap one framework call behind
 * object-typed parameters and cast back to the real type, so an argument of the wrong type fails
 * with InvalidCastException.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace CALRIRO {
    internal static class PlatformInfo {
        /// <summary>
        /// Runs before any static member is first used, so platform is already set when v46 or the
        /// path methods read it; InitializeRuntime runs ahead of detection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static PlatformInfo() {
            InitializeRuntime();
            SetPlatform(DetectPlatform());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OperatingSystemKind DetectPlatform() {
            var platformId = GetPlatformId(GetOSVersion());

            // A Unix result is split further: it counts as MacOS only when all four directories
            // exist, otherwise Linux. The single & evaluates every DirectoryExists call even after
            // one returns false, so all four checks always run.
            if (platformId == System.PlatformID.Unix) {
                if (DirectoryExists(GetString(38348)) & DirectoryExists(GetString(38378)) &
                    DirectoryExists(GetString(38396)) & DirectoryExists(GetString(38412))) {
                    return OperatingSystemKind.MacOS;
                }

                return OperatingSystemKind.Linux;
            }

            // Any other platform id, including every Windows variant, falls through to Windows.
            if (platformId == System.PlatformID.MacOSX)
                return OperatingSystemKind.MacOS;

            return OperatingSystemKind.Windows;
        }

        public enum OperatingSystemKind {
            Windows = 0,
            Linux = 1,
            MacOS = 2
        }

        /// <summary>
        /// Written only by the static constructor through SetPlatform, before any read can happen.
        /// </summary>
        private static PlatformInfo.OperatingSystemKind platform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OperatingSystemKind v46() {
            return platform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetPlatform(PlatformInfo.OperatingSystemKind value) {
            platform = value;
        }

        /// <summary>
        /// IntPtr.Size reflects the running process, so a 32-bit process on a 64-bit system returns
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool k4f() //Check for x64 architecture.
        {
            return GetPointerSize() == 8;
        }

        /// <summary>
        /// Converts the separators in directory to Path.DirectorySeparatorChar and appends it to
        /// the environment variable chosen for the current platform. If the variable is unset,
        /// GetEnvironmentVariable returns null and string.Concat treats that as empty, so the new
        /// value begins with Path.PathSeparator. Only this process's environment changes, and a
        /// second call appends the same directory again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void W4I(object directory)

        {
            string path;
            switch (GetCurrentPlatform())
            {
                case PlatformInfo.OperatingSystemKind.MacOS:
                    path = (string) GetString(38444);
                    break;
                case PlatformInfo.OperatingSystemKind.Linux:
                    path = (string) GetString(38478);
                    break;
                case PlatformInfo.OperatingSystemKind.Windows:
                    path = (string) GetString(38432);
                    break;
                default:
                    path = "";
                    break;
            }

            directory = ReplaceSeparators(directory, System.IO.Path.DirectorySeparatorChar.ToString());
            var current = GetEnvironmentVariable(path);


            SetEnvironmentVariable(path, Concat(current, System.IO.Path.PathSeparator.ToString(), directory));
        }

        /// <summary>
        /// Builds directory, then a fixed subfolder, then the platform enum name ("Windows",
        /// "Linux" or "MacOS"). On Windows it adds one more level chosen by k4f: a 64-bit process
        /// gets the 38570 string and a 32-bit one gets the 38560 string. On Linux the path ends at
        /// the "Linux" segment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string F4N(object directory) {
            var output = (string) CombinePath(CombinePath(directory, GetString(38520)), GetCurrentPlatform().ToString());

            if (GetCurrentPlatform() == PlatformInfo.OperatingSystemKind.Windows)
                output = (string) CombinePath(output, k4f() ? GetString(38570) : GetString(38560));
            return output;
        }

        /// <summary>
        /// Registers the folder that F4N derives from the application's base directory; calling it
        /// twice appends the folder twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void W44() {
            AddLibraryPath(GetLibraryDirectory(GetBaseDirectory(GetCurrentDomain())));
        }

        /// <summary>
        /// Returns a fixed string per platform. The Linux and default branches call swa.Ko63
        /// directly, which gives the same value that GetString returns for that id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string S4Q() {
            string output = null;

            switch (GetCurrentPlatform()) {
                case PlatformInfo.OperatingSystemKind.MacOS:
                    output = (string) GetString(38598);
                    break;
                case PlatformInfo.OperatingSystemKind.Linux:
                    output = swa.Ko63(38626);
                    break;
                case PlatformInfo.OperatingSystemKind.Windows:

                    output = (string) GetString(38580);
                    break;
                default:
                    output = swa.Ko63(38648);
                    break;
            }

            return output;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string J4E(this object path) {
            return path.q4O(System.IO.Path.DirectorySeparatorChar.ToString());
        }

        /// <summary>
        /// Applies four Replace calls in sequence, each swapping one looked-up string for
        /// separator, so each step works on the previous step's output. A null path throws
        /// NullReferenceException at the first Replace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string q4O(this object path, object separator) {
            return (string) Replace(
                Replace(Replace(Replace(path, GetString(38658), separator), GetString(33966), separator), swa.Ko63(38666), separator), GetString(33960), separator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime() {
            WwX.uelS4z();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOSVersion() {
            return System.Environment.OSVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.PlatformID GetPlatformId(object osVersion) {
            return ((System.OperatingSystem) osVersion).Platform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id) {
            return swa.Ko63(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path) {
            return System.IO.Directory.Exists((string) path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPointerSize() {
            return System.IntPtr.Size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceSeparators(object path, object separator) {
            return path.q4O(separator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static PlatformInfo.OperatingSystemKind GetCurrentPlatform() {
            return v46();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnvironmentVariable(object name) {
            return System.Environment.GetEnvironmentVariable((string) name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat(object first, object second, object third) {
            return string.Concat((string) first, (string) second, (string) third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEnvironmentVariable(object name, object value) {
            System.Environment.SetEnvironmentVariable((string) name, (string) value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object first, object second) {
            return System.IO.Path.Combine((string) first, (string) second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentDomain() {
            return System.AppDomain.CurrentDomain;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseDirectory(object domain) {
            return ((System.AppDomain) domain).BaseDirectory;
        }

        /// <summary>
        /// GetLibraryDirectory and AddLibraryPath are thin indirections over F4N and W4I, used by
        /// W44.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLibraryDirectory(object directory) {
            return F4N(directory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLibraryPath(object directory) {
            W4I(directory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Replace(object text, object oldValue, object newValue) {
            return ((string) text).Replace((string) oldValue, (string) newValue);
        }
    }
}
