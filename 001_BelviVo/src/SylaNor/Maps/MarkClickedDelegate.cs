namespace SylaNor.Maps
{
    /// <summary>
    /// A mark in a map was clicked.
    /// </summary>
    public delegate void MarkClickedDelegate(LanraVia.Db.IMarkEx mark);
}
