/*
 * Opens a native stream from a string source and maps Position and seeking onto its PosFrames
 * value. TpMv opens vSR once from source, Position reads the frame value back and cpMe writes it,
 * so seeking needs an open handle. The static constructor fills two extension lists. The static
 * helpers wrap string, path, URI and file calls on values typed as object.
 */
namespace SOLNOZO
{
    public class ResourceStream : NativeHandleStream
    {
        /// <summary>
        /// Two-entry list; both entries also appear in supportedExtensions, through the same p31
        /// keys as its first and fourth entries.
        /// </summary>
        private static readonly object defaultExtensions;

        private static readonly object supportedExtensions;

        /// <summary>
        /// Cast to string when opening, so any value other than a string or null throws
        /// InvalidCastException in TpMv.
        /// </summary>
        private object source;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void TpMv()
        {
            // Opens only once, as in DeviceSession: a non-zero vSR returns at once.
            if (vSR != System.IntPtr.Zero)
            {
                return;
            }
            vSR = fMY.STE((string)source);
            // A zero handle from fMY.STE means the source could not be opened, and this is raised
            // as an exception.
            if (vSR == System.IntPtr.Zero)
            {
                throw new System.Exception(p31.wPlS(35984));
            }
        }

        public override long Position
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The native frame position is a double, and the cast truncates toward zero, so
                // 41.7 becomes 41.
                return (long)fMY.NTA(vSR, gM8.PosFrames);
            }
            // The setter discards its value; the position lives in the native handle and changes
            // only through cpMe.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected set
            { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override long cpMe(long a, System.IO.SeekOrigin b = System.IO.SeekOrigin.Current)
        {
            // The value that base.cpMe returns for the offset and origin is written to PosFrames.
            // Position then reads back what the handle actually holds, so the result can differ
            // from value.
            long value = base.cpMe(a, b);
            fMY.ST2(vSR, gM8.PosFrames, value);
            return Position;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ResourceStream()
        {
            // g3U.X6TCvz runs before the lists are built, as it also does in each nested class
            // constructor.
            g3U.X6TCvz();
            defaultExtensions = new string[]
            {
                p31.wPlS(36034),
                p31.wPlS(36046)
            };
            supportedExtensions = new string[]
            {
                p31.wPlS(36034),
                p31.wPlS(36060),
                p31.wPlS(36072),
                p31.wPlS(36046),
                p31.wPlS(36086)
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ContainsText(object text, object part)
        {
            // string.Contains is ordinal and case-sensitive, and a null part throws
            // ArgumentNullException.
            return ((string)text).Contains((string)part);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallUpMa(object target, bool value)
        {
            ((GGm<GGQ>)target).upMa(value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsWellFormedUri(object text, System.UriKind kind)
        {
            // Returns false for a null string instead of throwing.
            return System.Uri.IsWellFormedUriString((string)text, kind);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExtension(object path)
        {
            // The result includes the leading period, is empty when the path has no extension, and
            // is null for a null path.
            return System.IO.Path.GetExtension((string)path);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object JoinStrings(object separator, object values)
        {
            // values must be a string[], and null elements are joined as empty strings.
            return System.String.Join((string)separator, (string[])values);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            // Returns false, rather than throwing, for null, invalid or inaccessible paths.
            return System.IO.File.Exists((string)path);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatText(object format, object argument)
        {
            // Only one argument is supplied, so a format that refers to index 1 or higher throws
            // FormatException.
            return System.String.Format((string)format, argument);
        }

        /// <summary>
        /// Holds one string for a comparison predicate. Matches lowercases value with the current
        /// culture and compares name to it case-sensitively, so name must already be lowercase:
        /// with value "AbC", "abc" matches but "ABC" does not.
        /// </summary>
        private sealed class ExtensionMatch
        {
            public string value;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ExtensionMatch()
            {
                g3U.X6TCvz();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool Matches(System.String name)
            {
                // A null value throws NullReferenceException here, and so does a null name.
                return name.Equals(value.ToLower());
            }
        }

        /// <summary>
        /// Uses the same comparison rule as ExtensionMatch, applied to its own value field.
        /// </summary>
        private sealed class FormatMatch
        {
            public string value;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public FormatMatch()
            {
                g3U.X6TCvz();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool Matches(System.String name)
            {
                return name.Equals(value.ToLower());
            }
        }
    }
}
