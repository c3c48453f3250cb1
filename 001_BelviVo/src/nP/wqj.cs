namespace nP
{
    internal static class wqj
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void KAwEMz() { }
    }
}
