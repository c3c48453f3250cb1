using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Size with float width and height.
	/// </summary>
	public struct PfL
	{
		private float width;

		private float height;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PfL(float width, float height)
		{
			this.width = width;
			this.height = height;
		}

		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return width; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { width = value; }
		}

		/// <summary>Height</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float Nn8() => height;

		/// <summary>Sets the height</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnU(float value) => height = value;
	}
}
