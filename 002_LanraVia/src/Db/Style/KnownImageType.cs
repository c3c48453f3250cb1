namespace LanraVia.Db.Style
{
    /// <summary>
    /// The kind of image a mark's Symbol holds, as its Flagstyle records it.
    /// </summary>
    public enum KnownImageType
    {
        /// <summary>
        /// The symbol is a PNG as a Base64 string (a web icon loaded by LoadWebIconAsBase64).
        /// </summary>
        Base64stringPng = 0x40000
    }
}
