using LanraVia.Files;

namespace LanraVia.Navi
{
    /// <summary>
    /// The file patterns the routing files are searched by.
    /// </summary>
    public static class ProductOptions
    {
        public const string SEARCHPATTERN_QMR = "*" + Filetypes.QRTR_EXT;
        public const string SEARCHPATTERN_QGBF = "*" + Filetypes.LANRAVIA_EXT;
    }
}
