/*
 * Holds where a hit landed: nullable line and point indices, the index of the last point and an
 * arbitrary tag object. Callers fill the values through the setters. IsFirstPoint compares the
 * point index with 0 and IsLastPoint compares it with IdxLast. The static HasLineIdx tells whether
 * a hit, which may be null, refers to a line. A null index means no value, and each test returns
 * false for it.
 */
using System.Runtime.CompilerServices;

namespace LanraVia.Maps
{
    public class MouseHit
    {
        /// <summary>
        /// Null means no line. Negative values can be stored, but HasLineIdx treats them as no
        /// line.
        /// </summary>
        private int? _lineIdx;
        private int? _pointIdx;
        /// <summary>
        /// The caller must set this for IsLastPoint to give true. Nothing here ties it to PointIdx
        /// or to a line's point count.
        /// </summary>
        private int? _idxLast;
        private object _tag;

        public int? LineIdx
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lineIdx;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _lineIdx = value;
            }
        }

        public int? PointIdx
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _pointIdx;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _pointIdx = value;
            }
        }

        public int? IdxLast
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _idxLast;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _idxLast = value;
            }
        }

        public object Tag
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _tag;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _tag = value;
            }
        }

        public bool IsFirstPoint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // A null PointIdx reports false, so a hit with no point is never the first point.
                if (PointIdx.HasValue)
                {
                    if (PointIdx == 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsLastPoint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (PointIdx.HasValue)
                {
                    // This is a lifted int? comparison, so it is false when IdxLast is null.
                    // Example: PointIdx 4 and IdxLast 4 gives true, while PointIdx 4 with IdxLast
                    // unset gives false.
                    if (PointIdx == IdxLast)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Accepts null. A null hit, a null LineIdx or a negative LineIdx such as -1 all give
        /// false, and any LineIdx of 0 or more gives true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HasLineIdx(MouseHit mousehit)
        {
            if (mousehit != null)
            {
                if (mousehit.LineIdx.HasValue)
                {
                    if (mousehit.LineIdx >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
