using System;

namespace SOLNOZO
{
    // The obfuscator's type-token lookup: resolves a metadata token of this module to its type.
    internal static class T3y
    {
        internal static RuntimeTypeHandle J6TCFJ(int token) => typeof(T3y).Module.ResolveType(token).TypeHandle;
    }
}
