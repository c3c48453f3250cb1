/*
 * Models a rectangle by a center point, a size and an angle, and derives its four turned corners
 * and the axis-aligned box around them. GetCorners places the unturned corners around the center.
 * Fez shifts them to the origin, passes each through sfx.CxL with the angle, and shifts them back.
 * neJ takes the extremes of that result. Conversions from FloatRect and efT yield a zero angle,
 * and equality looks only at center and angle.
 */
using id;
using OpenTK;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace id
{
    public partial struct RotatedRect
    {
        public static readonly RotatedRect cAD;

        public vfg GAr;

        public PfL pAY;

        public float nAS;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RotatedRect(vfg a, PfL b, float c)
        {
            // Builds a fresh vfg from the X and Y of a instead of storing a itself.
            this.GAr = new vfg(a.X, a.Y);
            this.pAY = b;
            this.nAS = c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool yAp()
        {
            // True when this value equals cAD under the Equals override below, so only center and
            // angle decide the result.
            return this.Equals(RotatedRect.cAD);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FloatRect neJ()
        {
            vfg[] array = this.Fez();
            // Example: corners (8,9), (12,9), (12,11), (8,11) give left 8, right 12, top 9 and
            // bottom 11, so the box starts at (8,9) and is 4 wide and 2 high.
            float left = array.Min(p => p.X);
            float right = array.Max(p => p.X);
            float top = array.Min(p => p.Y);
            float bottom = array.Max(p => p.Y);
            return new FloatRect(left, top, right - left, bottom - top);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public vfg[] Fez()
        {
            vfg center = this.GAr;
            float angle = this.nAS;
            // The angle is cast to double for sfx.CxL, and the center is subtracted before that
            // call and added back after it.
            return (from x in this.GetCorners()
                    select new vfg(x.X - center.X, x.Y - center.Y) into x
                    select sfx.CxL(x, (double)angle) into x
                    select new vfg(x.X + center.X, x.Y + center.Y)).ToArray<vfg>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private vfg[] GetCorners()
        {
            // Half of pAY.Width and half of pAY.Nn8() offset the corners from the center, so
            // center (10,10), width 4 and Nn8() 2 give (8,9), (12,9), (12,11), (8,11), in that
            // order.
            float halfWidth = this.pAY.Width / 2f;
            float halfHeight = this.pAY.Nn8() / 2f;
            return new vfg[]
            {
            new vfg(this.GAr.X - halfWidth, this.GAr.Y - halfHeight),
            new vfg(this.GAr.X + halfWidth, this.GAr.Y - halfHeight),
            new vfg(this.GAr.X + halfWidth, this.GAr.Y + halfHeight),
            new vfg(this.GAr.X - halfWidth, this.GAr.Y + halfHeight)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator RotatedRect(efT a)
        {
            FloatRect xfP = (FloatRect)a;
            return new RotatedRect(xfP, 0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator RotatedRect(FloatRect a)
        {
            return new RotatedRect(a, 0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object a)
        {
            if (a is RotatedRect)
            {
                RotatedRect dfS = (RotatedRect)a;
                // pAY is not compared, so two rectangles with the same center and angle but
                // different sizes count as equal.
                if (dfS.GAr.Equals(this.GAr))
                {
                    return dfS.nAS.Equals(this.nAS);
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
