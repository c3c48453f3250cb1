using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    ///     A size with float width and height (similar to System.Drawing.SizeF)
    /// </summary>
    public struct HGE
    {
        private float width;

        private float height;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HGE(float width, float height)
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
        public float t1V() => height;

        /// <summary>Sets the height</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void f1a(float value) => height = value;

        /// <summary>True when both width and height are 0</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool q1c() => width == 0 && height == 0;
    }
}
