/*
 * Converts the samples of an image, or of a rectangular part of it, from one numeric element type
 * to another and returns them in a new two-dimensional array. SkH builds a region at origin (0,0)
 * whose extents come from CCS.Width and CCS.skA and passes it to xkQ. xkQ takes that region out
 * through CCS.Gke, and lkn allocates the result array and hands both sides to ConvertData.
 * ConvertData requires both sides to report the same oH4 value, then picks one of twenty-five
 * routines by the pair of depth types from aHt: a row-wise byte copy when the depths match,
 * otherwise a per-sample conversion loop. Every low-level routine reads width, height, stride,
 * data pointer and channel count through the internal accessors at the end, which cast their
 * argument to zpt or j4r.
 */
namespace Wj
{
    public static class PixelArrayExtensions
    {
        /// <summary>
        /// Converts the whole image by building the region from the TSource values of CCS.Width and
        /// CCS.skA. Conversion, disposal, exceptions and a possible null result are all left to
        /// xkQ.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TTarget[,] SkH<TSource, TTarget>(this System.Object image) where TSource:struct where TTarget:struct
        {
            var region=new Hiu(0, 0, CCS.Width<TSource>(image), CCS.skA<TSource>(image));
            return xkQ<TSource, TTarget>(image, region);
        }
        /// <summary>
        /// Cuts the region out with CCS.Gke and converts that part with lkn. The using block
        /// disposes the part even when lkn throws, and it does so only after lkn has returned. The
        /// returned array is a new managed allocation from lkn, so it stays valid after the part is
        /// gone.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TTarget[,] xkQ<TSource, TTarget>(this System.Object image, Hiu region) where TSource:struct where TTarget:struct
        {
            // Declared outside the using block so that the value produced inside can still be
            // returned after the part is disposed.
            TTarget[,] result=null;
            using(var part=CCS.Gke<TSource>(image, region))
            {
                result=lkn<TSource, TTarget>(part);
            }
            return result;
        }
        /// <summary>
        /// Allocates the output with Height as the first index and Width as the second, so
        /// result[y, x] is row y, column x. For example, an image 640 wide and 480 high gives new
        /// TTarget[480, 640].
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TTarget[,] lkn<TSource, TTarget>(this gp0<TSource> image) where TSource:struct where TTarget:struct
        {
            // When both type arguments are the same type, nothing is allocated or converted and
            // null is returned. Callers of SkH, xkQ and lkn therefore have to handle a null
            // result.
            if(typeof(TSource)==typeof(TTarget))
            {
                return null;
            }
            var result=new TTarget[image.Height, image.Width];
            // The value CCS.Oku returns for the new array is the conversion target. It is disposed
            // before result is returned, so ConvertData must finish every write inside this block.
            using(var target=CCS.Oku<TTarget>(result))
            {
                ConvertData<TSource, TTarget>(image, target);
            }
            return result;
        }
        /// <summary>
        /// Dispatches on the runtime depth types reported by aHt rather than on TSource and
        /// TTarget, so which routine runs depends on what each ColorInfo reports. Every pair among
        /// byte, short, int, float and double has its own branch. Any other depth on either side
        /// ends in NotSupportedException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ConvertData<TSource, TTarget>(gp0<TSource> source, gp0<TTarget> target) where TSource:struct where TTarget:struct
        {
            // Each routine below reads the per-pixel sample count only from the source and applies
            // it to the target layout as well, so both sides must agree here. A mismatch throws
            // with a message obtained from hHR.fIHj.
            if(source.ColorInfo.oH4()!=target.ColorInfo.oH4())
            {
                throw new System.NotSupportedException(hHR.fIHj(32932));
            }
            // Each depth is a System.Type compared against typeof(...), so a depth outside the
            // five handled types falls through to a throw.
            var sourceDepth=source.ColorInfo.aHt();
            var targetDepth=target.ColorInfo.aHt();
            // Byte source: the matching depth copies raw rows, and the other four targets widen
            // exactly, since every value from 0 to 255 fits in short, int, float and double.
            if(sourceDepth==typeof(byte))
            {
                if(targetDepth==typeof(byte))
                {
                    CopySameType(source, target, sizeof(byte));
                    return;
                }
                else if(targetDepth==typeof(short))
                {
                    ConvertByteToShort(source, target);
                    return;
                }
                else if(targetDepth==typeof(int))
                {
                    ConvertByteToInt(source, target);
                    return;
                }
                else if(targetDepth==typeof(float))
                {
                    ConvertByteToFloat(source, target);
                    return;
                }
                else if(targetDepth==typeof(double))
                {
                    ConvertByteToDouble(source, target);
                    return;
                }
                // Reached only when the source depth is byte and the target depth is none of the
                // five handled types.
                throw new System.NotSupportedException();
            }
            else if(sourceDepth==typeof(short))
            {
                // Short source: a byte target keeps only the low 8 bits, while int, float and
                // double hold every short value exactly.
                if(targetDepth==typeof(byte))
                {
                    ConvertShortToByte(source, target);
                    return;
                }
                else if(targetDepth==typeof(short))
                {
                    CopySameType(source, target, sizeof(short));
                    return;
                }
                else if(targetDepth==typeof(int))
                {
                    ConvertShortToInt(source, target);
                    return;
                }
                else if(targetDepth==typeof(float))
                {
                    ConvertShortToFloat(source, target);
                    return;
                }
                else if(targetDepth==typeof(double))
                {
                    ConvertShortToDouble(source, target);
                    return;
                }
                throw new System.NotSupportedException();
            }
            else if(sourceDepth==typeof(int))
            {
                // Int source: byte and short targets keep only the low bits, float can round large
                // magnitudes, and double is exact.
                if(targetDepth==typeof(byte))
                {
                    ConvertIntToByte(source, target);
                    return;
                }
                else if(targetDepth==typeof(short))
                {
                    ConvertIntToShort(source, target);
                    return;
                }
                else if(targetDepth==typeof(int))
                {
                    CopySameType(source, target, sizeof(int));
                    return;
                }
                else if(targetDepth==typeof(float))
                {
                    ConvertIntToFloat(source, target);
                    return;
                }
                else if(targetDepth==typeof(double))
                {
                    ConvertIntToDouble(source, target);
                    return;
                }
                throw new System.NotSupportedException();
            }
            else if(sourceDepth==typeof(float))
            {
                // Float source: the integer targets truncate toward zero, and double holds every
                // float exactly.
                if(targetDepth==typeof(byte))
                {
                    ConvertFloatToByte(source, target);
                    return;
                }
                else if(targetDepth==typeof(short))
                {
                    ConvertFloatToShort(source, target);
                    return;
                }
                else if(targetDepth==typeof(int))
                {
                    ConvertFloatToInt(source, target);
                    return;
                }
                else if(targetDepth==typeof(float))
                {
                    CopySameType(source, target, sizeof(float));
                    return;
                }
                else if(targetDepth==typeof(double))
                {
                    ConvertFloatToDouble(source, target);
                    return;
                }
                throw new System.NotSupportedException();
            }
            else if(sourceDepth==typeof(double))
            {
                // Double source: the integer targets truncate toward zero, and float rounds to the
                // nearest representable value.
                if(targetDepth==typeof(byte))
                {
                    ConvertDoubleToByte(source, target);
                    return;
                }
                else if(targetDepth==typeof(short))
                {
                    ConvertDoubleToShort(source, target);
                    return;
                }
                else if(targetDepth==typeof(int))
                {
                    ConvertDoubleToInt(source, target);
                    return;
                }
                else if(targetDepth==typeof(float))
                {
                    ConvertDoubleToFloat(source, target);
                    return;
                }
                else if(targetDepth==typeof(double))
                {
                    CopySameType(source, target, sizeof(double));
                    return;
                }
                throw new System.NotSupportedException();
            }
            // Reached when the source depth itself is none of the five handled types.
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Same depth on both sides: each row's samples are copied byte for byte, and each image's
        /// own stride leads to its next row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void CopySameType(System.Object source, System.Object target, int elementSize)
        {
            // The length counts only samples, not padding. Width 10 with 3 channels of float gives
            // 10*3*4 = 120 bytes. With a stride of 128, the 8 trailing bytes of each target row
            // are left untouched.
            var rowBytes=GetWidth(source)*GetChannelCount(GetColorInfo(source))*elementSize;
            var sourceRow=(byte*)GetImageData(source).ToPointer();
            var targetRow=(byte*)GetImageData(target).ToPointer();
            // Row count, width and channel count all come from the source, so the target must hold
            // at least as many rows, each with at least rowBytes bytes.
            for(int row=0; row<GetHeight(source); row++)
            {
                // The destination size passed equals the copy length, so each call writes exactly
                // rowBytes into the current target row.
                System.Buffer.MemoryCopy(sourceRow, targetRow, rowBytes, rowBytes);
                // These are byte pointers, so each advances by its own stride directly. Source and
                // target may have different strides.
                sourceRow+=GetStride(source);
                targetRow+=GetStride(target);
            }
        }
        /// <summary>
        /// Walks the image once per channel. The outer loop fixes a channel offset, the row loop
        /// advances by stride, and the column loop steps by the channel count so that only that
        /// channel's samples are visited. With 3 channels and width 3, rowLength is 9, and channel
        /// 1 touches indices 1, 4 and 7 of each row. Each byte widens to short without loss.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertByteToShort(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                // Both pointers start at the channel's offset counted in elements of their own
                // type, so on the short side channel 2 begins 4 bytes in.
                var sourceRow=(byte*)GetImageData(source)+channel;
                var targetRow=(short*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride;
                    // Stride is added as a byte count on byte pointers, but targetRow is a short
                    // pointer, so the stride is divided by the element size. A 20-byte stride
                    // advances 10 shorts.
                    targetRow+=targetStride/2;
                }
            }
        }
        /// <summary>
        /// Same channel, row and column walk as ConvertByteToShort. Every value from 0 to 255 is
        /// stored unchanged in int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertByteToInt(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(byte*)GetImageData(source)+channel;
                var targetRow=(int*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride;
                    // Target stride divided by 4 gives the int count per row: a 48-byte stride
                    // advances 12 ints.
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Same walk with a double target. Byte values are exact in double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertByteToDouble(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(byte*)GetImageData(source)+channel;
                var targetRow=(double*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride;
                    // Divided by 8, a 96-byte target stride advances 12 doubles.
                    targetRow+=targetStride/8;
                }
            }
        }
        /// <summary>
        /// Byte values are exact in float, so nothing is lost. Only the target stride is scaled, by
        /// 4 for float's size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertByteToFloat(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(byte*)GetImageData(source)+channel;
                var targetRow=(float*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride;
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Narrows through an explicit cast. In the default unchecked context only the low 8 bits
        /// remain, so 300 becomes 44 and -1 becomes 255.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertShortToByte(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(short*)GetImageData(source)+channel;
                var targetRow=(byte*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(byte)sourceRow[column];
                    }
                    // The source is a short pointer, so its stride is halved, while the byte
                    // target advances by its full stride.
                    sourceRow+=sourceStride/2;
                    targetRow+=targetStride;
                }
            }
        }
        /// <summary>
        /// Sign-extends each short into int, so -5 stays -5 and 32767 stays 32767.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertShortToInt(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(short*)GetImageData(source)+channel;
                var targetRow=(int*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride/2;
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Every short from -32768 to 32767 is exactly representable in float, whose significand
        /// has 24 bits.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertShortToFloat(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(short*)GetImageData(source)+channel;
                var targetRow=(float*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride/2;
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Every short is exact in double. The source stride is halved and the target stride is
        /// divided by 8.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertShortToDouble(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(short*)GetImageData(source)+channel;
                var targetRow=(double*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride/2;
                    targetRow+=targetStride/8;
                }
            }
        }
        /// <summary>
        /// Keeps only the low 8 bits under unchecked conversion: 256 becomes 0 and 511 becomes 255.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertIntToByte(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(int*)GetImageData(source)+channel;
                var targetRow=(byte*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(byte)sourceRow[column];
                    }
                    // The int source advances by a quarter of its byte stride, and the byte target
                    // by its full stride.
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride;
                }
            }
        }
        /// <summary>
        /// Keeps the low 16 bits, read as signed: 40000 becomes -25536, and 70000 becomes 4464.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertIntToShort(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(int*)GetImageData(source)+channel;
                var targetRow=(short*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(short)sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride/2;
                }
            }
        }
        /// <summary>
        /// Float has a 24-bit significand, so ints above 16777216 in magnitude may round: 16777217
        /// becomes 16777216.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertIntToFloat(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(int*)GetImageData(source)+channel;
                var targetRow=(float*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    // Both element types are 4 bytes wide, so both strides are divided by 4.
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Every int fits exactly in double's 53-bit significand, so this widening loses nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertIntToDouble(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(int*)GetImageData(source)+channel;
                var targetRow=(double*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride/8;
                }
            }
        }
        /// <summary>
        /// In range, the cast truncates toward zero: 12.9 becomes 12 and -0.7 becomes 0. For values
        /// outside 0 to 255, including NaN, C# leaves the unchecked result unspecified.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertFloatToByte(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(float*)GetImageData(source)+channel;
                var targetRow=(byte*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(byte)sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero, so -3.99 becomes -3 and 3.99 becomes 3. Values outside the short
        /// range give an unspecified result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertFloatToShort(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(float*)GetImageData(source)+channel;
                var targetRow=(short*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(short)sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride/2;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero, so 2.5 becomes 2 and -2.5 becomes -2. Values beyond the int
        /// range, and NaN, give an unspecified result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertFloatToInt(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(float*)GetImageData(source)+channel;
                var targetRow=(int*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(int)sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Exact widening, though a float already carries its rounding: 0.1f becomes
        /// 0.10000000149011612 rather than 0.1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertFloatToDouble(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(float*)GetImageData(source)+channel;
                var targetRow=(double*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=sourceRow[column];
                    }
                    sourceRow+=sourceStride/4;
                    targetRow+=targetStride/8;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero, so 254.999 becomes 254. The double source advances by an eighth
        /// of its byte stride.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertDoubleToByte(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(double*)GetImageData(source)+channel;
                var targetRow=(byte*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(byte)sourceRow[column];
                    }
                    sourceRow+=sourceStride/8;
                    targetRow+=targetStride;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero, so -1.5 becomes -1. Out-of-range values are unspecified, as in
        /// the other narrowing casts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertDoubleToShort(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(double*)GetImageData(source)+channel;
                var targetRow=(short*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(short)sourceRow[column];
                    }
                    sourceRow+=sourceStride/8;
                    targetRow+=targetStride/2;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero, so 1e9 + 0.75 becomes 1000000000. Both strides are divided by the
        /// size of their own element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertDoubleToInt(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(double*)GetImageData(source)+channel;
                var targetRow=(int*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(int)sourceRow[column];
                    }
                    sourceRow+=sourceStride/8;
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Rounds each double to the nearest float. Magnitudes beyond float's range become
        /// infinity, and NaN stays NaN.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static unsafe void ConvertDoubleToFloat(System.Object source, System.Object target)
        {
            var channels=GetChannelCount(GetColorInfo(source));
            var rowLength=GetWidth(source)*channels;
            var height=GetHeight(source);
            var sourceStride=GetStride(source);
            var targetStride=GetStride(target);
            for(var channel=0;channel<channels;channel++)
            {
                var sourceRow=(double*)GetImageData(source)+channel;
                var targetRow=(float*)GetImageData(target)+channel;
                for(var row=0;row<height;row++)
                {
                    for(var column=0;column<rowLength;column+=channels)
                    {
                        targetRow[column]=(float)sourceRow[column];
                    }
                    sourceRow+=sourceStride/8;
                    targetRow+=targetStride/4;
                }
            }
        }
        /// <summary>
        /// Every routine above passes its image as System.Object and reaches its fields only
        /// through these accessors. Each casts to zpt, so an argument that is not a zpt throws
        /// InvalidCastException and a null one throws NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Object GetColorInfo(System.Object image)
        {
            return((zpt)(image)).ColorInfo;
        }
        /// <summary>
        /// Casts the ColorInfo object to j4r and returns its oH4 value, the same value ConvertData
        /// compares between source and target.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetChannelCount(System.Object colorInfo)
        {
            return((j4r)(colorInfo)).oH4();
        }
        /// <summary>
        /// Width is counted in pixels: the routines multiply it by the channel count to get the
        /// number of samples per row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetWidth(System.Object image)
        {
            return((zpt)(image)).Width;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetHeight(System.Object image)
        {
            return((zpt)(image)).Height;
        }
        /// <summary>
        /// The returned address is turned into typed pointers, so it must stay valid until the
        /// routine returns. xkQ and lkn dispose the source and target only after ConvertData has
        /// returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static nint GetImageData(System.Object image)
        {
            return((zpt)(image)).ImageData;
        }
        /// <summary>
        /// Treated as a byte count: CopySameType adds it to byte pointers directly, and the typed
        /// routines divide it by their element size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetStride(System.Object image)
        {
            return((zpt)(image)).Stride;
        }
    }
}
