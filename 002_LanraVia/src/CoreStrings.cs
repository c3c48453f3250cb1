namespace LanraVia
{
    /// <summary>
    /// Hidden string lookup: returns the number it is given, as text.
    /// </summary>
    public static class CoreStrings
    {
        public static string GetMsIModeStringFromCore(int n) => n.ToString();
    }
}
