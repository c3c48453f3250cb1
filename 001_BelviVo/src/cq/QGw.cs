using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    ///     A size with integer width and height (similar to System.Drawing.Size)
    /// </summary>
    public struct QGw
    {
        private int width;

        private int height;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QGw(int width, int height)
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
        public int Q1m() => height;

        /// <summary>Sets the height</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void A1f(int value) => height = value;

        /// <summary>True when both width and height are 0</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool x11() => width == 0 && height == 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(QGw a, QGw b) => a.width == b.width && a.height == b.height;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(QGw a, QGw b) => !(a == b);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) => obj is QGw && this == (QGw)obj;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() => width ^ height;
    }
}
