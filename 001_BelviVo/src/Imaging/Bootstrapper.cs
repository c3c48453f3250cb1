namespace Imaging
{
    internal static class Bootstrapper
    {
        // The obfuscator's start-up call: it has nothing to do in these sources.
        internal static void Initialize() { }
    }
}
