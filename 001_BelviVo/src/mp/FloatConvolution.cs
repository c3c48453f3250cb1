namespace mp
{
    using System;

    public static partial class FloatConvolution
    {
        /// <summary>
        /// Computes one output sample per channel for a single kernel placement. Strides are in
        /// bytes, so row steps go through byte pointers, while steps inside a row are in floats.
        /// </summary>
        private static unsafe void Convolve(hng thread, float* source, int sourceStride, int channels, float* kernel, int kernelWidth, int kernelHeight, float* destination, int destinationStride)
        {
            // Moves to the window's top-left corner, using row t2K and column v2l, one pixel of
            // channels floats per column.
            source = (float*)((byte*)source + sourceStride * thread.t2K) + thread.v2l * channels;
            // The result goes to the window's centre. With a 5x3 kernel at t2K=0 and v2l=0, it is
            // written at row 1, column 2.
            destination = (float*)((byte*)destination + destinationStride * (thread.t2K + kernelHeight / 2)) + (thread.v2l + kernelWidth / 2) * channels;
            for (int channel = 0; channel < channels; channel++)
            {
                float* row = source + channel;
                float* weights = kernel;
                // Resets for each channel so the channels never mix.
                float sum = 0f;
                for (int y = 0; y < kernelHeight; y++)
                {
                    int offset = 0;
                    for (int x = 0; x < kernelWidth; x++)
                    {
                        sum += row[offset] * weights[x];
                        // Skips the other interleaved channels to reach the same channel in the
                        // next pixel.
                        offset += channels;
                    }
                    row = (float*)((byte*)row + sourceStride);
                    // The kernel is read row-major and densely packed, with kernelWidth weights
                    // per kernel row.
                    weights += kernelWidth;
                }
                destination[channel] = sum;
            }
        }

        public static unsafe void t2s(float* source, int width, int height, int sourceStride, int channels, float* kernel, int kernelWidth, int kernelHeight, float* destination, int destinationStride)
        {
            // Runs width-kernelWidth+1 by height-kernelHeight+1 placements, so every window that
            // fits inside the source is computed. A 10x8 image with a 3x3 kernel gives 8x6
            // placements. Border pixels of the destination are never written.
            Dnk.g2z(new Action<hng>(thread => Convolve(thread, source, sourceStride, channels, kernel, kernelWidth, kernelHeight, destination, destinationStride)), width - kernelWidth + 1, height - kernelHeight + 1);
        }

        public static float[,] r2i(this object image, object argument)
        {
            // The bounds cover the whole image, from the origin to its full width and height.
            hfW bounds = new hfW(0, 0, gbd.Width<float>(image), gbd.L9N<float>(image));
            return (float[,])d2r(image, argument, bounds);
        }

        internal static int rtP(object array)
        {
            return ((Array)array).Length;
        }
    }
}
