namespace nP
{
    public partial struct EllipseArea
    {
        internal static double Ytt(double[,] matrix, int row, int column)
        {
            return matrix[row, column];
        }
    }
}
