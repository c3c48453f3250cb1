using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    ///     A point with float coordinates (similar to System.Drawing.PointF)
    /// </summary>
    public struct MGf
    {
        private float x;

        private float y;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MGf(float x, float y)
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
