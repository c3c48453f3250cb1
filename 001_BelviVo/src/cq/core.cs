/*
 * Wraps two-dimensional arrays for per-pixel processing and exposes them as unmanaged image
 * tensors. Iterate runs a callback for every (X, Y) cell, with rows spread across threads, and
 * VectorizedOperation passes a target array into that callback. NDArray pairs an array with a
 * Frame whose origin offsets every index, and ImageCopy copies that framed region into a new array
 * through a temporary tensor. Tensor pins a managed array behind a pointer with width, height and
 * stride, serves row and cell addresses from it, and shares its pin with any subframes until
 * Dispose releases it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace cq
{
    public static class NDArrayExtensions
    {
        /// <summary>
        /// Visits every cell of a width-by-height grid and hands the kernel both the position
        /// holder and the same array each time.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
        public static void VectorizedOperation<T>(this object source, Action<RandomX, T[,]> kernel, int width, int height)
        {
            // The cast throws InvalidCastException when source is not a T[,].
            var array = (T[,])source;
            Iterate(thread => kernel(thread, array), width, height);
        }
        /// <summary>
        /// Rows are split across threads; each row's columns run in order on one thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
        public static void Iterate(Action<RandomX> action, int width, int height)
        {
            Parallel.For(0, height, j =>
            {
                // A new holder per row keeps threads from writing into one shared X/Y object.
                var thread = new RandomX();
                for (int i = 0; i < width; i++)
                {
                    // Y is set on each pass before X, so the action always sees the current row
                    // and column.
                    thread.Y = j;
                    thread.X = i;
                    action(thread);
                }
            });
        }
    }
    /// <summary>
    /// A view onto an array whose indexer is shifted by the Frame origin.
    /// </summary>
    public class NDArray<T>
    {
        private T[,] mImageData;
        private Frame mFrame;

        public NDArray(T[,] imageData)
        {
            ImageData = imageData;
            // With no frame given, the view covers the whole array from (0, 0).
            Frame = new Frame(0, 0, imageData.Width(), imageData.Height());
        }
        public NDArray(T[,] imageData, Frame frame)
        {
            ImageData = imageData;
            Frame = frame;
        }
        public T[,] ImageData { get => mImageData; private set => mImageData = value; }
        public Frame Frame { get => mFrame; private set => mFrame = value; }
        /// <summary>
        /// The first index is offset by Frame.Y and the second by Frame.X, so [0, 0] reads the
        /// frame's origin cell.
        /// </summary>
        public T this[int col, int row]
        {
            get => ImageData[col + Frame.Y, row + Frame.X];
            set => ImageData[col + Frame.Y, row + Frame.X] = value;
        }
        /// <summary>
        /// Lets a bare T[,] be passed wherever an NDArray is expected, viewing the full array.
        /// </summary>
        public static implicit operator NDArray<T>(T[,] ary)
        {
            return new NDArray<T>(ary);
        }
        public override bool Equals(object obj)
        {
            // Two views are equal when they share the same array instance and have equal frames.
            if (obj is NDArray<T> tensor && ImageData.Equals(tensor.ImageData) && Frame.Equals(tensor.Frame))
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    public static class NDArrayCopyExtensions
    {
        /// <summary>
        /// The temporary tensor is disposed by the using block once its contents have been copied
        /// out.
        /// </summary>
        public static T[,] ImageCopy<T>(this NDArray<T> image) where T : struct
        {
            T[,] frame = null;
            using (var tensor = BitmapFactory.AllocateTensor(image.ImageData, image.Frame))
            {
                frame = TensorConverter.CopyToArray(tensor);
            }
            return frame;
        }
    }
    /// <summary>
    /// Describes a pixel buffer by pointer, size and stride; the element layout comes from
    /// ColorInfo for T.
    /// </summary>
    public class Tensor<T> : IImageTensor, IDisposable, IEquatable<IImageTensor> where T : struct
    {
        /// <summary>
        /// Passed to the disposal callback; for the static factories it is the GCHandle that pins
        /// the buffer.
        /// </summary>
        private object mOwnerObject;
        private System.Action<object> mDisposalCallback;
        private IntPtr mImageData;
        private int mWidth;
        private int mHeight;
        private int mStride;
        private ColorInfo mColorInfo;
        private bool mDisposed;
        private Tensor()
        {
            ColorInfo = ColorInfo.ColorInfoCache<T>();
        }

        public static Tensor<T> FromImage(T[,] buffer)
        {
            var pinnedArray = System.Runtime.InteropServices.GCHandle.Alloc(buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr pointer = pinnedArray.AddrOfPinnedObject();
            // Dimension 0 counts rows (height) and dimension 1 counts columns (width).
            int width = buffer.GetLength(1);
            int height = buffer.GetLength(0);
            // Stride is channels times width, so rows are packed with no padding.
            return new Tensor<T>(pointer, width, height, ColorInfo.ColorInfoCache<T>().Channels * width, pinnedArray, x => ((System.Runtime.InteropServices.GCHandle)x).Free());
        }
        public static Tensor<T> FromBuffer(byte[] buffer, int width)
        {
            var pinnedArray = System.Runtime.InteropServices.GCHandle.Alloc(buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr pointer = pinnedArray.AddrOfPinnedObject();
            // For example, a length of 1200 with width 100 and 3 channels gives 4 rows, and a
            // length of 1000 gives 3.33.
            float height0 = (float)buffer.Length / (float)(width * ColorInfo.ColorInfoCache<T>().Channels);
            // A fractional row count means the width does not divide the buffer, so the pin is
            // released before throwing.
            if (height0 != (int)height0)
            {
                pinnedArray.Free();
                throw new System.ArgumentException("Conversion of source buffer to tensor failed. The indicated width (" + ((int)width).ToString() + ") does not fit to the image size: " + buffer.Length.ToString() + Environment.NewLine +
                    "Image height is " + height0.ToString() + " rows. 1 tensor row has " + (width * ColorInfo.ColorInfoCache<T>().Channels).ToString() + "channels (1 col=" + ColorInfo.ColorInfoCache<T>().Channels + " ch)");
            }

            int height = (int)height0;
            int stride = ColorInfo.ColorInfoCache<T>().Channels * width;
            return new Tensor<T>(pointer, width, height, stride, pinnedArray, x => ((System.Runtime.InteropServices.GCHandle)x).Free());
        }

        public Tensor(IntPtr imageData, int width, int height, int stride, object ownerObject = null, Action<object> disposalCallback = null) : this()
        {
            ImageData = imageData;
            Width = width;
            Height = height;
            Stride = stride;
            mOwnerObject = ownerObject;
            mDisposalCallback = disposalCallback;
        }
        public IntPtr ImageData { get => mImageData; private set => mImageData = value; }
        public int Width { get => mWidth; private set => mWidth = value; }
        public int Height { get => mHeight; private set => mHeight = value; }
        public int Stride { get => mStride; private set => mStride = value; }
        public QPoint Size { get => new QPoint(Width, Height); }
        public ColorInfo ColorInfo { get => mColorInfo; protected set => mColorInfo = value; }
        /// <summary>
        /// Checks the column, then gets the row start from GetData(row) and advances by Channels
        /// per column: stride 300, 3 channels, row 2, col 5 gives base + 615.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
        public System.IntPtr GetData(int row, int col)
        {
            if (col < 0) throw new System.ArgumentOutOfRangeException($"Attempted to get image channel data for out of range column {col}");
            if (col >= Width) throw new System.ArgumentOutOfRangeException($"Attempted to get image channel data for out of range column {col}");
            return GetData(row) + (col * ColorInfo.Channels);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.NoInlining)]
        public System.IntPtr GetData(int row)
        {
            if (row < 0) throw new System.ArgumentOutOfRangeException($"Attempted to get image channel data for out of range row {row}");
            if (row >= Height) throw new System.ArgumentOutOfRangeException($"Attempted to get image channel data for out of range row {row}");
            // Throws for a negative row or one past Height before applying the offset.
            return ImageData + (row * Stride);
        }
        /// <summary>
        /// The new tensor reuses this stride, so its rows step through the parent's memory.
        /// </summary>
        public Tensor<T> GetSubframe(Frame frame)
        {
            if (frame.MaxX > Width || frame.MaxY > Height) throw new System.ArgumentOutOfRangeException();
            // Subframes point to the root owner and get no callback, so disposing one releases
            // nothing and the pin lasts until the parent is disposed.
            var owner = mOwnerObject ?? this;
            return new Tensor<T>(GetData(frame.Y, frame.X), frame.Width, frame.Height, Stride, owner, null);
        }
        IImageTensor IImageTensor.GetSubRect(Frame r)
        {
            return GetSubframe(r);
        }
        /// <summary>
        /// Only the pointer and the size are compared, not the stride.
        /// </summary>
        public bool Equals(IImageTensor image)
        {
            if (image != null && ImageData == image.ImageData && Size == image.Size)
                return true;
            return false;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as IImageTensor);
        }
        public override int GetHashCode()
        {
            // The pointer is truncated to 32 bits, so tensors that are not equal may still share a
            // hash.
            return (int)ImageData.ToInt64();
        }


        #region IDisposable Support

        /// <summary>
        /// The callback runs at most once, and both references are cleared afterwards.
        /// </summary>
        public void Dispose()
        {
            if (!mDisposed)
            {
                if (mDisposalCallback != null) mDisposalCallback(mOwnerObject);
                mDisposalCallback = null;
                mOwnerObject = null;
                mDisposed = true;
            }
        }
        #endregion
    }
}
