/*
 * Integer counterparts for the Tbt rectangle. They cover overlap ratio (by converting to Wb8 and
 * reusing FloatRectExtensions.moh), inflating by fixed amounts or fractions with optional bounds
 * passed to uMT, centre and corners, clipping with an optional aspect correction, shifting inside
 * a size, and a bounding box over a sequence. Casts from double truncate toward zero and integer
 * division drops halves, so results can differ by one from the float versions.
 */
namespace nP {
    using System;
    
    public static class IntRectExtensions {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float woB(this Tbt rect, Tbt other) {
            return OverlapRatio(ToFloatRect(rect), ((Wb8)(other)));
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt qo1(this Tbt rect, int dx, int dy, MbK bounds = default(MbK)) {
            Tbt returnValue = default(Tbt);
            Tbt inflated = default(Tbt);
            inflated.X = (rect.X - dx);
            inflated.Y = (rect.Y - dy);
            inflated.Width = (rect.Width + (2 * dx));
            inflated.yMn((rect.GMe() + (2 * dy)));
            returnValue = inflated;
            // uMT is applied only when bounds.cJJ() is false, using a rect built from a default
            // zH5 and bounds.
            if (!bounds.cJJ()) {
                returnValue.uMT(new Tbt(default(zH5), bounds));
            }
            return returnValue;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt doQ(this Tbt rect, double widthFactor, double heightFactor, MbK bounds = default(MbK)) {
            Tbt returnValue = default(Tbt);
            Tbt grown = default(Tbt);
            grown.X = ((int)((rect.X - ((rect.Width * widthFactor) 
                            / 2d))));
            grown.Y = ((int)((rect.Y - ((rect.GMe() * heightFactor) 
                            / 2d))));
            grown.Width = ((int)((rect.Width + (rect.Width * widthFactor))));
            grown.yMn(((int)((rect.GMe() + (rect.GMe() * heightFactor)))));
            returnValue = grown;
            if (!bounds.cJJ()) {
                returnValue.uMT(new Tbt(default(zH5), bounds));
            }
            return returnValue;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int eo3(this Tbt rect) {
            return (rect.Width * rect.GMe());
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zH5 Hoa(this Tbt rect) {
            return new zH5((rect.X + (rect.Width / 2)), (rect.Y + (rect.GMe() / 2)));
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zH5[] koO(this Tbt rect) {
            return new zH5[] {
                    new zH5(rect.X, rect.Y),
                    new zH5(rect.SMK(), rect.Y),
                    new zH5(rect.SMK(), rect.SMx()),
                    new zH5(rect.X, rect.SMx())};
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ToZ(this Tbt rect) {
            if ((rect.Width == 0)) {
                return true;
            }
            return (rect.GMe() == 0);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt IoM(this Tbt rect, Tbt bounds, bool keepAspect = false) {
            Tbt clipped = rect;
            clipped.uMT(bounds);
            if (!keepAspect) {
                return clipped;
            }
            float ratio = (((float)(rect.Width)) 
                        / ((float)(rect.GMe())));
            Tbt resized = clipped;
            float excessWidth = (clipped.Width - (clipped.GMe() * ratio));
            if ((excessWidth <= 0f)) {
                float excessHeight = (clipped.GMe() 
                            - (clipped.Width * (1f / ratio)));
                // Math.Round rounds halves to even, so an excess of 2.5 trims 2 and 3.5 trims 4.
                resized.yMn((resized.GMe() - ((int)(Math.Round(((double)(excessHeight)))))));
                return resized;
            }
            resized.Width = (resized.Width 
                        - ((int)(Round(excessWidth))));
            return resized;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt joo(this Tbt rect, MbK size, bool keepAspect = false) {
            return rect.IoM(new Tbt(0, 0, size.Width, size.cJ6()), keepAspect);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool XoJ(this Tbt rect, MbK size, out Tbt clamped) {
            int xAdjust = ((rect.X < 0) ? -rect.X : 0);
            int yAdjust = ((rect.Y < 0) ? -rect.Y : 0);
            rect.X = (rect.X + xAdjust);
            rect.Y = (rect.Y + yAdjust);
            int rightAdjust = ((rect.SMK() > size.Width) ? (size.Width - rect.SMK()) : 0);
            int bottomAdjust = ((rect.SMx() > size.cJ6()) ? (size.cJ6() - rect.SMx()) : 0);
            rect.X = (rect.X + rightAdjust);
            rect.Y = (rect.Y + bottomAdjust);
            clamped = rect;
            if (((rect.X < 0) 
                        || ((rect.Y < 0) 
                        || (rect.SMK() > size.Width)))) {
                return false;
            }
            return (rect.SMx() <= size.cJ6());
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt ook(this System.Collections.Generic.IEnumerable<Tbt> rects) {
            int left = 32767;
            int top = 32767;
            int rightBound = -32768;
            int bottomBound = -32768;
            foreach (Tbt rect in rects) {
                if ((rect.UM9() < left)) {
                    left = rect.UM9();
                }
                if ((rect.fMm() < top)) {
                    top = rect.fMm();
                }
                if ((rect.SMK() > rightBound)) {
                    rightBound = rect.SMK();
                }
                if ((rect.SMx() > bottomBound)) {
                    bottomBound = rect.SMx();
                }
            }
            return Tbt.iMr(left, top, rightBound, bottomBound);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Wb8 ToFloatRect(Tbt rect) {
            return ((Wb8)(rect));
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float OverlapRatio(Wb8 first, Wb8 second) {
            return FloatRectExtensions.moh(first, second);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double Round(double value) {
            return Math.Round(value);
        }
    }
}
