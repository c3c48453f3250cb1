namespace Imaging
{
    internal static class Bootstrap
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void HvQyAz() { }

        // The same start-up call under its other name.
        internal static void Initialize() { }
    }
}
