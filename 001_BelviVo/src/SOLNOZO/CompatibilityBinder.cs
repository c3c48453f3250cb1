/*
 * Resolves stored type names during deserialization by first looking the name up directly, and
 * only when that fails, by falling back to a fixed chain of substring tests that redirect the name
 * to a chosen type. BindToType drives the work, and the small static helpers each wrap one
 * framework or helper call for formatting, lookup, comparison, matching, string retrieval and
 * handle resolution. The binder keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Qv7.Declares;

namespace SOLNOZO
{
    /// <summary>
    /// A serialization binder that maps stored type names to the program's types.
    /// </summary>
    public class CompatibilityBinder : System.Runtime.Serialization.SerializationBinder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompatibilityBinder() => g3U.X6TCvz();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Combines typeName and assemblyName through a format string fetched by id;
            // string.Format never returns null, so the Contains tests below always have text to
            // search.
            string name = (string)FormatName(p31.wPlS(32420), typeName, assemblyName);
            Type type = FindType(name);
            // A direct match wins, so the fallback tests only run for names Type.GetType could not
            // resolve.
            if (!SameType(type, null))
            {
                return type;
            }

            // The tests run top to bottom and the first fragment found decides the result, so a
            // name containing several fragments binds to the earliest branch; reordering them
            // changes the mapping.
            if (ContainsText(name, p31.wPlS(32440)) || ContainsText(name, GetText(32464)) ||
                ContainsText(name, GetText(32476)) || ContainsText(name, p31.wPlS(32498)))
            {
                return TypeFromHandle(ResolveHandle(16777220));
            }
            if (ContainsText(name, GetText(32536)))
            {
                return TypeFromHandle(ResolveHandle(33554774));
            }
            if (ContainsText(name, GetText(32570)))
            {
                return TypeFromHandle(ResolveHandle(33554769));
            }
            if (ContainsText(name, GetText(32596)) || ContainsText(name, GetText(32618)) ||
                ContainsText(name, p31.wPlS(32642)) || ContainsText(name, GetText(32664)) ||
                ContainsText(name, GetText(32684)) || ContainsText(name, GetText(32700)) ||
                ContainsText(name, GetText(32726)) || ContainsText(name, GetText(32742)))
            {
                return TypeFromHandle(ResolveHandle(16777236));
            }
            if (ContainsText(name, GetText(32754)))
            {
                return TypeFromHandle(ResolveHandle(33554772));
            }
            if (ContainsText(name, GetText(32778)))
            {
                return TypeFromHandle(ResolveHandle(33554770));
            }
            if (ContainsText(name, p31.wPlS(32798)))
            {
                return TypeFromHandle(ResolveHandle(33554771));
            }
            if (ContainsText(name, p31.wPlS(32816)))
            {
                return TypeFromHandle(typeof(List<CalibrationPoint>).TypeHandle);
            }
            if (ContainsText(name, GetText(32908)))
            {
                return TypeFromHandle(ResolveHandle(33554776));
            }
            if (ContainsText(name, p31.wPlS(32944)))
            {
                return typeof(List<Object>);
            }
            // Reached only when the direct lookup failed and no fragment matched, so this returns
            // null.
            return type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatName(object format, object first, object second) => string.Format((string)format, first, second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type FindType(object name) => Type.GetType((string)name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SameType(Type first, Type second) => first == second;

        /// <summary>
        /// string.Contains(string) compares ordinally and case-sensitively, so a fragment must
        /// match the stored name's casing exactly; a non-string argument fails at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ContainsText(object text, object part) => ((string)text).Contains((string)part);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetText(int id) => p31.wPlS(id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveHandle(int token) => T3y.J6TCFJ(token);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type TypeFromHandle(RuntimeTypeHandle handle) => Type.GetTypeFromHandle(handle);
    }
}
