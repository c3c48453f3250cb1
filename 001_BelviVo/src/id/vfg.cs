using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Point with float coordinates.
	/// </summary>
	public struct vfg
	{
		private float x;

		private float y;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public vfg(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return x; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { x = value; }
		}

		public float Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return y; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { y = value; }
		}
	}
}
