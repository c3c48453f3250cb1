/*
 * Holds a mutable pair of integer pixel coordinates with value equality. It adds or subtracts a
 * si0 component-wise through its Width and imI() values, and converts to and from uiV. Ceiling,
 * Round and Truncate turn uiV coordinates into integers inside checked casts, so a value outside
 * int range throws OverflowException instead of wrapping. Empty is the default (0,0), which
 * IsEmpty tests for.
 */
using System;
using System.Runtime.InteropServices;

using Wj;

namespace Galtevio
{
    [StructLayout(LayoutKind.Sequential)]
    public struct IntPosition
    {
        private int x;       // coordenadas em píxeis
        private int y;

        public static readonly IntPosition Empty = new IntPosition();

        public static IntPosition Ceiling(uiV value)
        {
            int X = checked((int)Math.Ceiling(value.X));
            int Y = checked((int)Math.Ceiling(value.Y));
            return new IntPosition(X, Y);
        }
        /// <summary>
        /// Math.Round with no mode argument rounds halves to the even neighbour: 2.5 becomes 2 and
        /// 3.5 becomes 4.
        /// </summary>
        public static IntPosition Round(uiV value)
        {
            int X = checked((int)Math.Round(value.X));
            int Y = checked((int)Math.Round(value.Y));
            return new IntPosition(X, Y);
        }
        /// <summary>
        /// A plain cast drops the fraction toward zero, so -1.7 becomes -1, while Ceiling gives -1
        /// and Round gives -2.
        /// </summary>
        public static IntPosition Truncate(uiV value)
        {  
            int X = checked((int)(value.X));
            int Y = checked((int)(value.Y));
            return new IntPosition(X, Y);
           
        }

        public static IntPosition Add(IntPosition ptx, si0 sz) { return new IntPosition(ptx.X + sz.Width, ptx.Y + sz.imI()); }
        public static IntPosition Add(IntPosition ptx, IntPosition pt) { return new IntPosition(ptx.X + pt.X, ptx.Y + pt.Y); }
        public static IntPosition Subtract(IntPosition ptx, si0 sz) { return new IntPosition(ptx.X - sz.Width, ptx.Y - sz.imI()); }

        public static IntPosition operator +(IntPosition ptx, si0 sz) { return Add(ptx, sz); }
        public static IntPosition operator +(IntPosition ptx, IntPosition pt) { return Add(ptx, pt); }
        public static IntPosition operator -(IntPosition ptx, si0 sz) { return Subtract(ptx, sz); }
        public static bool operator ==(IntPosition left, IntPosition right) {   return ((left.X == right.X) && (left.Y == right.Y)); }
        public static bool operator !=(IntPosition left, IntPosition right) { return ((left.X != right.X) || (left.Y != right.Y)); }
        /// <summary>
        /// Maps X to Width and Y to the second size component, mirroring the si0 constructor below.
        /// </summary>
        public static explicit operator si0(IntPosition p) { return new si0(p.X, p.Y); }
        public static implicit operator uiV(IntPosition p) { return new uiV(p.X, p.Y); }

        /// <summary>
        /// The low 16 bits become x, always in 0..65535. The arithmetic shift sign-extends the high
        /// half into y: 0xFFFF0005 gives x=5, y=-1.
        /// </summary>
        public IntPosition(int val)
        {
            x = (val & 0xffff);
            y = (val >> 16);

        }

        public IntPosition(si0 p)
        {
            x = p.Width;
            y = p.imI();
        }

        public IntPosition(int x, int y) 
        {
            this.x = x; this.y = y;
        }


        /// <summary>
        /// A real point at the origin also reports empty.
        /// </summary>
        public bool IsEmpty { get { return x == 0 && y == 0; } }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }



        public override bool Equals(object obj)
        {          
            if (!(obj is IntPosition))
                return false;
            return this == (IntPosition)obj;
        }

        /// <summary>
        /// XOR gives (a,b) and (b,a) the same hash, and every (n,n) hashes to 0. Equal points still
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return x ^ y;
        }

        /// <summary>
        /// Changes this instance in place. Called on a copy, such as a value read from a list
        /// indexer, the change is lost.
        /// </summary>
        public void Offset(int dx, int dy)
        {
            x += dx;
            y += dy;
        }

 

        public override string ToString()
        {
            // Doubled braces print literal braces, as in "{X=3,Y=4}".
            return String.Format("{{X={0},Y={1}}}", x, y);
        }
    }
}
