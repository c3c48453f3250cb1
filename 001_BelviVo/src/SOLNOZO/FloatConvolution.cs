namespace SOLNOZO
{
    public static partial class FloatConvolution
    {
        #region tdk_float14_SmoothImage2
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static unsafe void ConvolveBuffer(float* source, int width, int height, int sourceStride, int channels, float* kernel, int kernelWidth, int kernelHeight, float* destination, int destinationStride)
        {
            SmoothKernel smoothKernel = new SmoothKernel();
            smoothKernel.source = source;
            smoothKernel.sourceStride = sourceStride;
            smoothKernel.channels = channels;
            smoothKernel.kernel = kernel;
            smoothKernel.kernelWidth = kernelWidth;
            smoothKernel.kernelHeight = kernelHeight;
            smoothKernel.destination = destination;
            smoothKernel.destinationStride = destinationStride;

            // Every fully fitting window is computed: width - kernelWidth + 1 columns and
            // height - kernelHeight + 1 rows. For example, with width 100 and kernelWidth 5,
            // columns 0 to 95 are visited. The border of the destination is never written.
            ParallelRunner.ForEachCell(smoothKernel.Run, width - smoothKernel.kernelWidth + 1, height - smoothKernel.kernelHeight + 1); //병렬연산 사용
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvolveCell(
            CellIndex index, 
            float* source, 
            int sourceStride, 
            int channels, 
            float* kernel, 
            int kernelWidth, 
            int kernelHeight, 
            float* destination, 
            int destinationStride)
        {
            float sum;
            float* weight;
            float* pixel;
            // Strides are in bytes, while the column offset counts 4-byte elements. Since an int
            // and a float are both 4 bytes, the int cast gives the same step as a float step, but
            // the offset is scaled by channels, so it advances one pixel per column.
            source = (float*)(( (int*)((byte*)source+sourceStride*index.Row)+index.Column*channels));
            // The result is written at the kernel's centre. For example, with a 5x5 kernel, output
            // row r goes to destination row r + 2.
            destination = (float*)(( (int*)((byte*)destination+destinationStride*(index.Row+kernelHeight/2))+(index.Column+kernelWidth/2)*channels));
            for (int channel = 0; channel < channels; channel++) 
            {
                pixel = source + channel;
                weight = kernel;
                sum = 0f;
                for (int y = 0; y < kernelHeight; y++) 
                {
                    // Adjacent pixels of the same channel are channels floats apart.
                    for (int x = 0, offset = 0; x < kernelWidth; x++, offset += channels) 
                    {
                        // Weights are applied as given and not normalized, so a kernel that does
                        // not sum to 1 scales brightness.
                        sum += pixel[offset]*weight[x];
                    }
                    // The next source row is one byte stride down, read from the same channel.
                    pixel = (float*)((byte*)pixel+sourceStride);
                    weight+=kernelWidth;
                }
                destination[channel] = sum;
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float[,] Convolve(this float[,] image, float[,] kernel)
        {
            PixelRect region = new PixelRect(0, 0, PixelArray.Width<float>(image), PixelArray.Height<float>(image));
            return (float[,])ConvolveRegion(image, kernel, region);
        }

        private sealed class SmoothKernel
        {
            public unsafe float* source;
            public int sourceStride;
            public int channels;
            public unsafe float* kernel;
            public int kernelWidth;
            public int kernelHeight;
            public unsafe float* destination;
            public int destinationStride;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal unsafe void Run(CellIndex cell)
            {
                ConvolveCell(cell, source, sourceStride, channels, kernel, kernelWidth, kernelHeight, destination, destinationStride);
            }
        }
    }
}
