using System;

namespace Imaging
{
    /// <summary>
    /// The obfuscator's type lookup: a metadata token of this assembly's module to its type.
    /// </summary>
    internal static class TypeResolver
    {
        internal static RuntimeTypeHandle bvQyaC(int token)
        {
            return typeof(TypeResolver).Module.ResolveType(token).TypeHandle;
        }

        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return bvQyaC(token);
        }

        internal static RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            return bvQyaC(token);
        }
    }
}
