namespace mp
{
    /// <summary>
    /// Image color or mask infos.
    /// </summary>
    public struct ColorInfo
    {
        /// <summary>
        /// MinValue, MaxValue and Range are independent fields; nothing here keeps Range consistent
        /// with the other two.
        /// </summary>
        public byte MinValue;
        public byte MaxValue;
        public byte Range;
    }
}
