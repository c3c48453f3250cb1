using System;

namespace mp
{
    // The obfuscator's type-token lookup: resolves a metadata token of this module to its type.
    internal static class t65
    {
        internal static RuntimeTypeHandle VDGQ4c(int token) => typeof(t65).Module.ResolveType(token).TypeHandle;
    }
}
