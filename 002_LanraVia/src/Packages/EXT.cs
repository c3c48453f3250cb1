namespace LanraVia.Packages
{
    /// <summary>
    /// Extensions of the files a map package installs.
    /// </summary>
    public static class EXT
    {
        public const string qmv = ".qmv";
        public const string idx = ".idx";
    }
}
