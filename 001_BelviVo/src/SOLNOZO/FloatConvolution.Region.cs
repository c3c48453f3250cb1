namespace SOLNOZO
{
    public static partial class FloatConvolution
    {
        /// <summary>
        /// Smooths the region of a one-channel float image with the kernel; the result has the
        /// region's size, and its border of half a kernel stays 0.
        /// </summary>
        internal static unsafe object ConvolveRegion(float[,] image, float[,] kernel, PixelRect region)
        {
            float[,] result = new float[region.GetHeight(), region.Width];
            fixed (float* source = &image[region.Y, region.X])
            fixed (float* weights = kernel)
            fixed (float* destination = result)
            {
                ConvolveBuffer(source, region.Width, region.GetHeight(), PixelArray.Width(image) * sizeof(float), 1, weights, PixelArray.Width(kernel), PixelArray.Height(kernel), destination, region.Width * sizeof(float));
            }
            return result;
        }
    }
}
