namespace SOLNOZO
{
    /// <summary>
    /// The cell a parallel kernel works on: its Row and Column.
    /// </summary>
    public class CellIndex
    {
        public int Row;

        public int Column;
    }
}
