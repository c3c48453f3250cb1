namespace Wj
{
    internal static class DHI
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void j5WKhz() { }
    }
}
