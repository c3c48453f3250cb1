/*
 * Static helpers nested in the async state machine bs take and return object, cast their arguments
 * and forward to one call each. They cover URL escaping, three-argument string formatting, reading
 * text or error from a DownloadResult, passing an int to Kc9.XpSl, and checking or reading the
 * static field bs.fxYp.
 */
using LanraVia.HelperWeb;
using System;
using System.Runtime.CompilerServices;

namespace id
{
    internal partial class Ddp
    {
        private partial struct bs : IAsyncStateMachine
        {
            /// <summary>
            /// NoInlining keeps each helper as its own call; a non-string argument throws
            /// InvalidCastException, and null makes Uri.EscapeDataString throw
            /// ArgumentNullException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object EscapeData(object a)
            {
                return global::System.Uri.EscapeDataString((global::System.String)a);
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ResolveNumber(global::System.Int32 a)
            {
                return Kc9.XpSl(a);
            }

            /// <summary>
            /// Only placeholders {0} to {2} may appear in the format; a higher index makes
            /// String.Format throw FormatException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object FormatText(object a, object b, object c, object d)
            {
                return global::System.String.Format((global::System.String)a, b, c, d);
            }

            /// <summary>
            /// A null argument throws NullReferenceException, and an object that is not a
            /// DownloadResult throws InvalidCastException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetResultAsString(object a)
            {
                return ((DownloadResult)a).ResultAsString;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetErrorMessage(object a)
            {
                return ((DownloadResult)a).ErrorMessage;
            }

            /// <summary>
            /// This check and GetInstance read bs.fxYp separately, so each returns the value the
            /// field holds at its own read.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsInstanceMissing()
            {
                return bs.fxYp == null;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetInstance()
            {
                return bs.fxYp;
            }
        }
    }
}
