namespace SOLNOZO
{
    /// <summary>
    /// Width (columns) and height (rows) of a two-dimensional pixel array.
    /// </summary>
    public static class tWf
    {
        public static int Width<T>(T[,] array) => array.GetLength(1);

        public static int g3w<T>(T[,] array) => array.GetLength(0);
    }
}
