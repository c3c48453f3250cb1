namespace SOLNOZO
{
    /// <summary>
    /// The cell a parallel kernel works on: row svJ, column Tvx.
    /// </summary>
    public class pGu
    {
        public int svJ;

        public int Tvx;
    }
}
