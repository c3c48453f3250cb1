using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Size with integer width and height.
	/// </summary>
	public struct EfW
	{
		private int width;

		private int height;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EfW(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return width; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { width = value; }
		}

		/// <summary>Height</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AnV() => height;

		/// <summary>True when both width and height are 0</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Mn1() => width == 0 && height == 0;
	}
}
