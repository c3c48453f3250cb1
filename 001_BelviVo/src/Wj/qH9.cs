using System;

namespace Wj
{
    // The obfuscator's type-token lookup: resolves a metadata token of this module to its type.
    internal static class qH9
    {
        internal static RuntimeTypeHandle H5WKnd(int token) => typeof(qH9).Module.ResolveType(token).TypeHandle;
    }
}
