namespace mp
{
    internal static class A6T
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void UDGQfz() { }
    }
}
