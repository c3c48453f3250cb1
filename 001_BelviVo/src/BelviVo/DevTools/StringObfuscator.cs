namespace BelviVo.DevTools
{
    /// <summary>
    /// The lookup of the program's hidden texts: nothing is decoded, a hidden key is given back
    /// as it is.
    /// </summary>
    public static class StringObfuscator
    {
        public static string Decode(string key) => key;
    }
}
