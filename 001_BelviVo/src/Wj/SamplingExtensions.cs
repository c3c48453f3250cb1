/*
 * Resamples an image region at a sub-pixel position by bilinear interpolation, returning a new 2-D
 * pixel array. Each public method sizes the result from the view region's cW1() and Width, wraps
 * the source and the new array as gp0 containers through CCS.Oku, and hands both to Interpolate
 * along with the region's Location. One fractional offset holds for the whole region, so the four
 * neighbour weights are computed once and reused for every output pixel and every channel.
 */
using System;

namespace Wj
{
    public static class SamplingExtensions
    {
        /// <summary>
        /// get the data back as float pixels
        /// </summary>
        /// <param name="data"></param>
        /// <param name="viewRegion"></param>
        /// <returns></returns>
        public static b14<float>[,] xcr(this object data, Eit viewRegion)
        {
            b14<float>[,] toReturn =
                new b14<float>[(int)viewRegion.cW1(), (int)viewRegion.Width];
            // Both containers are disposed when interpolation returns, and the filled result array
            // is then returned.
            using (gp0<b14<float>> s = CCS.Oku<b14<float>>(data))
            using (gp0<b14<float>> bpm = CCS.Oku<b14<float>>(toReturn))
                Interpolate(s, viewRegion.Location, bpm);
            return toReturn;
        }

        /// <summary>
        /// get the data back in the given data type
        /// </summary>
        /// <param name="data"></param>
        /// <param name="viewRegion"></param>
        /// <returns></returns>
        public static DF7[,] LcP<DF7>(this object data, Eit viewRegion) where DF7 : struct, M1d<float>
        {
            DF7[,] toReturn =
                new DF7[(int)viewRegion.cW1(), (int)viewRegion.Width];
            using (gp0<DF7> s = CCS.Oku<DF7>(data))
            using (gp0<DF7> bpm = CCS.Oku<DF7>(toReturn))
                //DF7 is type of pixel
                Interpolate(s, viewRegion.Location, bpm);

            return toReturn;
        }

        /// <summary>
        /// get the data back in the given data type
        /// </summary>
        /// <param name="data"></param>
        /// <param name="viewRegion"></param>
        /// <returns></returns>
        public static NFF[,] Pc9<NFF>(this gp0<NFF> data, Eit viewRegion) where NFF : struct, M1d<float>
        {
            NFF[,] toReturn =
                new NFF[(int)viewRegion.cW1(), (int)viewRegion.Width];
            // Only the result wrapper is disposed here; the gp0 passed in stays owned by the
            // caller.
            using (gp0<NFF> resContainer = CCS.Oku<NFF>(toReturn))
                Interpolate(data, viewRegion.Location, resContainer);
            return toReturn;
        }

        /// <summary>
        /// Generalized version
        /// </summary>
        /// <param name="data"></param>
        /// <param name="locationWithinImage"></param>
        /// <param name="resContainer"></param>
        private static void Interpolate<fF4>(gp0<fF4> data, uiV locationWithinImage, gp0<fF4> resContainer) where fF4 : struct
        {
            // The cast truncates, so the integer part picks the source pixel and the remainder
            // below gives the weights: for location (2.25, 3.5), x=2, y=3, xF=0.25, yF=0.5, giving
            // bottom-left 0.375, bottom-right 0.125, top-right 0.125, top-left 0.375, which sum to
            // 1.
            int x = (int) locationWithinImage.X;
            int y = (int) locationWithinImage.Y;
            float xF = locationWithinImage.X - x;
            float yF = locationWithinImage.Y - y;
            float xFInv = 1 - xF;
            float yFInv = 1 - yF;
            float factorBottomLeft = xFInv*yFInv;
            float factorBottomRight = xF*yFInv;
            float factorTopRight = xF*yF;
            float factorTopLeft = xFInv*yF;
            int width = resContainer.Width;
            int height = resContainer.Height;
            // Each output pixel reads one column to the right and one row below, so the region
            // must fit inside the source.
            if (x + width > data.Width || y + height > data.Height)
                throw new Exception(hHR.fIHj(31492));
            // When the region touches the right or bottom edge, the last column or row is not
            // computed because its neighbour would be outside the source, and those result cells
            // keep their default value.
            if (x + width == data.Width)
                width--;
            if (y + height == data.Height)
                height--;
            int nChannels = data.ColorInfo.oH4();
            int strideData = data.Stride;
            int strideOffsetData = data.Stride - width*data.ColorInfo.aHx();
            // Byte counts added at the end of each row to jump from the last pixel processed to
            // the start of the next row.
            int strideOffsetRes = resContainer.Stride - width*resContainer.ColorInfo.aHx();
            for (int channel = 0; channel < nChannels; channel++)
            {
                unsafe
                {
                    // The int* step advances by the channel index in 4-byte units, the size of a
                    // float, so each pass of the channel loop starts on its own interleaved
                    // channel.
                    float* pData = (float*) ((int*) (void*) data.GetData(y, x) + channel);
                    float* pRes = (float*) ((int*) (void*) resContainer.ImageData + channel);
                    for (int i = 0; i < height; i++)
                    {
                        for (int j = 0; j < width; j++)
                        {
                            // The "top" samples come from the next row in memory, one stride below
                            // the current pointer.
                            float* pDataNext = (float*) ((byte*) pData + strideData);
                            float bottomLeft = *pData;
                            // Indexing by nChannels reaches the same channel in the pixel to the
                            // right.
                            float bottomRight = pData[nChannels];
                            float topLeft = *pDataNext;
                            float topRight = pDataNext[nChannels];
                            *pRes = factorBottomLeft*bottomLeft +
                                    factorBottomRight*bottomRight +
                                    factorTopRight*topRight +
                                    factorTopLeft*topLeft;
                            pData += nChannels;
                            pRes += nChannels;
                        }
                        pData = (float*) ((byte*) pData + strideOffsetData);
                        pRes = (float*) ((byte*) pRes + strideOffsetRes);
                    }
                }
            }
        }
    }
}
