namespace LanraVia.Qmv
{
    /// <summary>
    /// Separators of the texts of vector map items: the lines of an info, the parts of a name
    /// made from tags, and the escaped line break inside a tag value.
    /// </summary>
    public static class MagicStrings
    {
        public const string seperator = "\n";
        public const string tags_seperator = ", ";
        public const string ExtTag_ToReplace = "\\n";
    }
}
