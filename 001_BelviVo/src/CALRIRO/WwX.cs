namespace CALRIRO
{
    internal static class WwX
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void uelS4z() { }
    }
}
