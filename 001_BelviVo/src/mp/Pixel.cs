namespace mp
{
    /// <summary>
    /// This struct implicits BGR for the memory/file-layout.
    /// </summary>
    public struct Pixel
    {
        /// <summary>
        /// Field order defines the memory layout: blue, green, red, three bytes per pixel, with no
        /// alpha.
        /// </summary>
        public byte Blue;
        public byte Green;
        public byte Red;
    }
}
