namespace BelviVo.DevTools
{
    /// <summary>The hidden texts of the network scan; each key is its own name.</summary>
    public static class gH9x
    {
        public static readonly string iGHThSlaYhd5 = nameof(iGHThSlaYhd5);
        public static readonly string LGHXC0RoxlI0 = nameof(LGHXC0RoxlI0);
    }
}
