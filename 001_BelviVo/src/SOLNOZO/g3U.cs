namespace SOLNOZO
{
    internal static class g3U
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void X6TCvz() { }
    }
}
