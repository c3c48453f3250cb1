/*
 * Extension methods on the float rectangle Wb8, plus one on sequences of the int rectangle Tbt.
 * They shift a rectangle to sit inside a size, measure overlap against the smaller area, scale by
 * a power of a factor or by a plain factor, grow by fractions of the size, and trim one side to
 * match an aspect ratio. Wb8 is a value type, so each method changes only its own copy and returns
 * a new value. The small internal helpers at the end wrap Math calls, Wb8.eoF and fo6 for moh,
 * Now, eol and aoT.
 */
namespace nP {
    using System;
    
    public static class FloatRectExtensions {
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool UoA(this Wb8 rect, ibc size, out Wb8 clamped) {
            float xAdjust = ((rect.X < 0f) ? -rect.X : 0f);
            float yAdjust = ((rect.Y < 0f) ? -rect.Y : 0f);
            rect.X = (rect.X + xAdjust);
            rect.Y = (rect.Y + yAdjust);
            float rightAdjust = ((rect.Iox() > size.Width) ? (size.Width - rect.Iox()) : 0f);
            float bottomAdjust = ((rect.uoI() <= size.KJu()) ? 0f : (size.KJu() - rect.uoI()));
            rect.X = (rect.X + rightAdjust);
            rect.Y = (rect.Y + bottomAdjust);
            clamped = rect;
            if (((rect.X < 0f) 
                        || ((rect.Y < 0f) 
                        || (rect.Iox() > size.Width)))) {
                return false;
            }
            return (rect.uoI() <= size.KJu());
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float moh(this Wb8 rect, Wb8 other) {
            float rectArea = (rect.Width * rect.KJP());
            float otherArea = (other.Width * other.KJP());
            Wb8 overlap = Intersection(rect, other);
            float overlapArea = (overlap.Width * overlap.KJP());
            return (overlapArea / Smaller(rectArea, otherArea));
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float fo6(this Wb8 rect) {
            return (rect.Width * rect.KJP());
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 roC(this Wb8 rect) {
            return new mb0((rect.X + (rect.Width / 2f)), (rect.Y + (rect.KJP() / 2f)));
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0[] ToR(this Wb8 rect) {
            return new mb0[] {
                    new mb0(rect.X, rect.Y),
                    new mb0(rect.Iox(), rect.Y),
                    new mb0(rect.Iox(), rect.uoI()),
                    new mb0(rect.X, rect.uoI())};
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Dor(this Wb8 rect) {
            if ((rect.Width == 0f)) {
                return true;
            }
            return (rect.KJP() == 0f);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 Now(this Wb8 rect, int level = 1, float factor = 2f) {
            float multiplier = ((float)(Power(factor, level)));
            Wb8 returnValue = default(Wb8);
            returnValue.X = (rect.X * multiplier);
            returnValue.Y = (rect.Y * multiplier);
            returnValue.Width = (rect.Width 
                        * multiplier);
            returnValue.gJi((rect.KJP() * multiplier));
            return returnValue;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 eol(this Wb8 rect, int level = 1, float factor = 2f) {
            float invMultiplier = (1f / ((float)(Power(factor, level))));
            Wb8 returnValue = default(Wb8);
            returnValue.X = (rect.X * invMultiplier);
            returnValue.Y = (rect.Y * invMultiplier);
            returnValue.Width = (rect.Width 
                        * invMultiplier);
            returnValue.gJi((rect.KJP() * invMultiplier));
            return returnValue;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 zo5(this Wb8 rect, double widthFactor, double heightFactor, ibc bounds = default(ibc)) {
            Wb8 returnValue = default(Wb8);
            Wb8 grown = default(Wb8);
            grown.X = ((float)((rect.X - ((rect.Width * widthFactor) 
                            / 2d))));
            grown.Y = ((float)((rect.Y - ((rect.KJP() * heightFactor) 
                            / 2d))));
            grown.Width = ((float)(rect.Width + (rect.Width 
                                * widthFactor)));
            grown.gJi(((float)((rect.KJP() + (rect.KJP() 
                                * heightFactor)))));
            returnValue = grown;
            // When bounds.cJF() is true the grown rect is returned as is. Otherwise QoL is called
            // with a rect built from a default mb0 and bounds.
            if (bounds.cJF()) {
                return returnValue;
            }
            returnValue.QoL(new Wb8(default(mb0), bounds));
            return returnValue;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 Scale(this Wb8 rect, float scaleFactor) {
            Wb8 scaledRect = default(Wb8);
            scaledRect.X = (rect.X * scaleFactor);
            scaledRect.Y = (rect.Y * scaleFactor);
            scaledRect.Width = (rect.Width 
                        * scaleFactor);
            scaledRect.gJi((rect.KJP() 
                            * scaleFactor));
            return scaledRect;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 joN(this Wb8 rect, ibc size, bool center = true) {
            return rect.aoT((size.Width / size.KJu()), true);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 aoT(this Wb8 rect, float aspectRatio, bool center = true) {
            float ratio = aspectRatio;
            float fitWidth = (rect.KJP() * ratio);
            float fitHeight = (rect.Width * (1f / ratio));
            float widthError = ((AreaOf(rect) / (fitWidth * rect.KJP())) - 1f);
            float heightError = (AreaOf(rect) / (fitHeight * rect.Width));
            heightError--;
            // This branch is reached when the rect is too tall. fitHeight is then smaller than
            // KJP(), so yOffset is positive and centres the crop.
            if ((Magnitude(widthError) <= Magnitude(heightError))) {
                float yOffset = 0f;
                if (center) {
                    yOffset = -(fitHeight 
                                - rect.KJP()) / 2f;
                }
                return new Wb8(rect.X, (rect.Y + yOffset), rect.Width, fitHeight);
            }
            float xOffset = 0f;
            if (center) {
                xOffset = -(fitWidth 
                            - rect.Width) / 2f;
            }
            return new Wb8((rect.X + xOffset), rect.Y, fitWidth, rect.KJP());
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt Eob(this System.Collections.Generic.IEnumerable<Tbt> rects) {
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
        internal static Wb8 Intersection(Wb8 first, Wb8 second) {
            return Wb8.eoF(first, second);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float Smaller(float first, float second) {
            return Math.Min(first, second);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double Power(double value, double exponent) {
            return Math.Pow(value, exponent);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float AreaOf(Wb8 rect) {
            return fo6(rect);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float Magnitude(float value) {
            return Math.Abs(value);
        }
    }
}
