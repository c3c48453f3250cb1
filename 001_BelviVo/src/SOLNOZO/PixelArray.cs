namespace SOLNOZO
{
    /// <summary>
    /// Width (columns) and height (rows) of a two-dimensional pixel array.
    /// </summary>
    public static class PixelArray
    {
        public static int Width<T>(T[,] array) => array.GetLength(1);

        public static int Height<T>(T[,] array) => array.GetLength(0);
    }
}
