/*
 * Turns one index of a two-row double array into floats, and mirrors or offsets float arrays in
 * place.
 */
using System;

namespace LanraVia.Xy
{
	public static class DiagramExtensions
	{

		public static float[] GetColumn(this Double[,] array, int column)
		{
			// Halving the total length assumes the first dimension has size 2.
			var rows = array.Length / 2;
			float[] results = new float[rows];
			for (int i = 0; i < rows; i++)
			{
				results[i] = (float)array[column, i];
			}
			return results;
		}

		public static void Mirror(this float[] column , float y)
		{
			for (int i = 0; i < column.Length; i++)
			{
				column[i] = y - column[i];
			}
		}

		public static void Offset(this float[] column, float offset)
		{
			for (int i = 0; i < column.Length; i++)
			{
				column[i] = column[i] + offset;
			}
		}
	} 
}
