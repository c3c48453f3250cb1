namespace id
{
    internal static class Wcb
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void uYc92z() { }
    }
}
