/*
 * Generic value pair holding a position and a size of the same struct type T, with value equality
 * over both members. Equals compares Position first and then Size through T's own Equals, and
 * GetHashCode XORs their two hashes.
 */
namespace cq
{
    /// <summary>
    ///     Rectangle represented by its position and its size
    /// </summary>
    public struct Rect2D<T>
        where T:struct
    {
        /// <summary>Position of the rectangle</summary>
        public T Position;

        /// <summary>Size of the rectangle</summary>
        public T Size;

        /// <summary>
        ///     Creates the rectangle from a position and a size
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Rect2D(T rectPosition, T rectSize)
        {
            vCe.mmEtMz();

            Position = rectPosition;
            Size = rectSize;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // Null, any other type, and a Rect2D with a different T all yield false.
            if (!(obj is Rect2D<T>))
            {
                return false;
            }

            Rect2D<T> rect = (Rect2D<T>) obj;

            if (!Position.Equals(rect.Position))
            {
                return false;
            }

            return Size.Equals(rect.Size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // XOR gives equal rectangles equal hashes, as Equals requires.
            return Position.GetHashCode() ^ Size.GetHashCode();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Doubled braces are escapes, so the output reads {{R=position},{S=size}}.
            return $"{{{{R={Position}}},{{S={Size}}}}}";
        }
    }
}
