/*
 * Maps serialized type identities to runtime types for a serialization binder. BindToType joins
 * the incoming type and assembly names into one string, first tries a normal lookup, and then
 * falls back to an ordered chain of substring tests. Each test maps to a fixed type handle or a
 * generic list type. The small static helpers wrap the formatting, lookup, comparison and
 * handle-resolution calls that chain uses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Qv7.Declares;

namespace Imaging
{
    public class TypeNameBinder : SerializationBinder
    {
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Both parts go into a single string so that later substring tests can match text from
            // either the type name or the assembly name.
            string name = (string)FormatString(StringResources.Lookup(5080), typeName, assemblyName);
            Type type = GetTypeByName(name);
            // A successful direct lookup short-circuits the fallback chain, so the substring tests
            // only run for names the runtime cannot resolve itself.
            if (!AreSameType(type, null))
            {
                return type;
            }

            // The tests run top to bottom and the first match wins, so a name containing fragments
            // from several groups binds to the earliest branch; moving a branch changes the
            // result.
            if (name.Contains(StringResources.Lookup(5100))
                || StringContains(name, ResolveString(5124))
                || StringContains(name, ResolveString(5136))
                || StringContains(name, ResolveString(5158)))
            {
                return ResolveType(GetTypeHandleByToken(16777220));
            }

            if (StringContains(name, ResolveString(5196)))
            {
                return Type.GetTypeFromHandle(GetTypeHandleByToken(33554522));
            }

            if (name.Contains((string)ResolveString(5230)))
            {
                return ResolveType(GetTypeHandleByToken(33554517));
            }

            // Any one of these eight fragments sends the name to the same single type.
            if (StringContains(name, ResolveString(5256))
                || name.Contains((string)ResolveString(5278))
                || name.Contains((string)ResolveString(5302))
                || StringContains(name, ResolveString(5324))
                || name.Contains(StringResources.Lookup(5344))
                || StringContains(name, ResolveString(5360))
                || StringContains(name, ResolveString(5386))
                || name.Contains((string)ResolveString(5402)))
            {
                return Type.GetTypeFromHandle(TypeResolver.GetTypeHandle(16777236));
            }

            if (StringContains(name, ResolveString(5414)))
            {
                return ResolveType(TypeResolver.GetTypeHandle(33554520));
            }

            if (StringContains(name, ResolveString(5438)))
            {
                return ResolveType(GetTypeHandleByToken(33554518));
            }

            if (StringContains(name, ResolveString(5458)))
            {
                return ResolveType(TypeResolver.GetTypeHandle(33554519));
            }

            if (StringContains(name, ResolveString(5476)))
            {
                // Some fallbacks build a closed generic list type directly instead of resolving a
                // numeric handle.
                return ResolveType(typeof(List<CalibrationPoint>).TypeHandle);
            }

            if (StringContains(name, ResolveString(5568)))
            {
                return ResolveType(GetTypeHandleByToken(33554524));
            }

            if (name.Contains((string)ResolveString(5604)))
            {
                return ResolveType(typeof(List<object>).TypeHandle);
            }

            // Reaching this line means the direct lookup returned null and no fragment matched, so
            // it returns null to the formatter.
            return type;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TypeNameBinder()
        {
            // Runs the shared initialization before any binding, since BindToType relies on the
            // string and handle lookups.
            Bootstrap.Initialize();
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Type GetTypeByName(object name)
        {
            // Type.GetType with only a name returns null rather than throwing when no type is
            // found, which is what the null check in BindToType expects.
            return Type.GetType((string)name);
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AreSameType(Type a, Type b)
        {
            return a == b;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ResolveString(int id)
        {
            return StringResources.Lookup(id);
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringContains(object text, object value)
        {
            // string.Contains is ordinal and case-sensitive, so fragments must match the incoming
            // name exactly.
            return ((string)text).Contains((string)value);
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandleByToken(int token)
        {
            return TypeResolver.GetTypeHandle(token);
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Type ResolveType(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }
    }
}
