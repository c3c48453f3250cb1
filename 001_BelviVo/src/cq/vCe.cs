namespace cq
{
    internal static class vCe
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void mmEtMz() { }
    }
}
