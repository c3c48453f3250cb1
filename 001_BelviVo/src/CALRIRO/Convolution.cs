/*
 * Computes a 2D filter over interleaved multi-channel float images, one output cell per call, in
 * parallel. V6p packs its pointers, strides and kernel size into a ConvolutionJob and passes the
 * job's Run method to ParallelRunner.g6u. g6u runs rows concurrently through Parallel.For and runs
 * each row's columns in sequence. Each call reads its position from the h61 and u6F fields of the
 * CCt it receives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CALRIRO
{
    public static partial class Convolution
    {
        /// <summary>
        /// Strides are in bytes and column offsets are in floats, so rows step through a byte
        /// pointer and columns step by multiples of channels. The kernel is not flipped: kernel[0]
        /// weights the top-left sample of the window.
        /// </summary>
        unsafe static void ConvolveCell(CCt thread, float* source, int sourceStride, int channels, float* kernel, int kernelWidth, int kernelHeight, float* destination, int destinationStride)
        {
            source = (float*)((byte*)source + sourceStride * thread.h61) + thread.u6F * channels;
            // The result lands at the window's centre. For example, cell (0,0) with a 3x3 kernel
            // writes destination row 1, column 1, so this code never writes the destination pixels
            // within kernelHeight/2 rows or kernelWidth/2 columns of the edge.
            destination = (float*)((byte*)destination + destinationStride * (thread.h61 + kernelHeight / 2)) + (thread.u6F + kernelWidth / 2) * channels;
            for (int channel = 0; channel < channels; channel++)
            {
                float* row = source + channel;
                float* kernelRow = kernel;
                float sum = 0;
                for (int y = 0; y < kernelHeight; y++)
                {
                    // In an interleaved row, samples of one channel are channels floats apart, and
                    // the kernel is read row-major with kernelWidth weights per row.
                    for (int x = 0, offset = 0; x < kernelWidth; x++, offset += channels)
                    {
                        sum += row[offset] * kernelRow[x];
                    }
                    row = (float*)((byte*)row + sourceStride);
                    kernelRow += kernelWidth;
                }
                destination[channel] = sum;
            }
        }

        /// <summary>
        /// The job covers width - kernelWidth + 1 columns by height - kernelHeight + 1 rows. For example,
        /// width 10 with a 3-wide kernel gives 8 columns. When the image is smaller than the
        /// kernel, nothing is written to destination.
        /// </summary>
        public static unsafe void V6p(float* source, int width, int height, int sourceStride, int channels, float* kernel, int kernelWidth, int kernelHeight, float* destination, int destinationStride)
        {
            var job = new Convolution.ConvolutionJob();
            job.Source = source;
            job.SourceStride = sourceStride;
            job.Channels = channels;
            job.Kernel = kernel;
            job.KernelWidth = kernelWidth;
            job.KernelHeight = kernelHeight;
            job.Destination = destination;
            job.DestinationStride = destinationStride;

            ParallelRunner.g6u(job.Run, width - job.KernelWidth + 1, height - job.KernelHeight + 1);
        }

        public static float[,] N69(this object image, object kernel)
        {
            var region = new IntRect(0, 0, VMv.Width<float>(image), VMv.TO4<float>(image));
            // The result of X6G is cast to float[,], so any other result type throws
            // InvalidCastException.
            return (float[,])X6G(image, kernel, region);
        }
        sealed class ConvolutionJob
        {
            public unsafe float* Source;
            public int SourceStride;
            public int Channels;
            public unsafe float* Kernel;
            public int KernelWidth;
            public int KernelHeight;
            public unsafe float* Destination;
            public int DestinationStride;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public unsafe void Run(CCt thread)
            {
                ConvolveCell(thread, Source, SourceStride, Channels, Kernel, KernelWidth, KernelHeight, Destination, DestinationStride);
            }
        }

    }
}

namespace CALRIRO
{
    public static class ParallelRunner
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void M6T<ICV>(this object source, Action<CCt, ICV[,]> kernel, int columns, int rows)
        {
            var job = new ParallelRunner.KernelJob<ICV>();
            job.kernel = kernel;
            // The cast throws InvalidCastException when source is not an ICV[,], and every call
            // receives this same array.
            job.array = (ICV[,])source;
            g6u(job.Run, columns, rows);
        }

        sealed class KernelJob<T>
        {

            public Action<CCt, T[,]> kernel;
            public T[,] array;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Run(CCt thread)
            {
                kernel(thread, array);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static void g6u(Action<CCt> body, int columns, int rows)
        {
            var job = new ParallelRunner.RowJob();
            job.Body = body;
            job.Columns = columns;
            // Rows are the unit of parallelism, and a row count of zero or less runs nothing.
            Parallel.For(0, rows, job.RunRow);
        }
        sealed class RowJob
        {
            public Action<CCt> Body;
            public int Columns;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RunRow(int j)
            {
                // Each row gets a new CCt; h61 stays j for the whole row, and u6F is updated
                // before each call.
                CCt thread = new CCt();
                thread.h61 = j;
                for (int column = 0; column < Columns; column++)
                {
                    thread.u6F = column;
                    Body(thread);
                }
            }
        }
    }
}
