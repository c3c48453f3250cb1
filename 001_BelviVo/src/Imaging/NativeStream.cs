/*
 * Wraps a native handle that takes in images of one fixed size, one per call, and counts each call
 * in Position. The constructor stores the name, mode, scale, extent and read-only flag, then opens
 * at once; Open hands these same values to NativeMethods.MFz. TryFill holds a lock while it checks
 * the image's field count against the read-only flag and its size against the extent, then passes
 * a pinned header for the image to NativeMethods.GTM. Close hands the handle to NativeMethods.CTJ.
 */
using System;
using System.Linq;

namespace Imaging
{
    public class NativeStream : ResourceBase
    {
        /// <summary>
        /// Only TryFill locks on this object; Open and Close run without it.
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// A zero handle means not open, and Open and Close both branch on it.
        /// </summary>
        private nint handle = IntPtr.Zero;

        private string name;

        private bool readOnly;

        private OpenMode mode;

        private Single scale;

        private IntSize extent;

        /// <summary>
        /// Advanced by one on each TryFill that passes validation.
        /// </summary>
        private Int64 position;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public String GetName()
        {
            return name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetName(String value)
        {
            name = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsReadOnly()
        {
            return readOnly;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetReadOnly(bool value)
        {
            readOnly = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public OpenMode GetMode()
        {
            return mode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetMode(OpenMode value)
        {
            mode = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public float GetScale()
        {
            return scale;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetScale(Single value)
        {
            scale = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IntSize GetExtent()
        {
            return extent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetExtent(IntSize value)
        {
            extent = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NativeStream(String name, IntSize extent, Single scale, bool readOnly, OpenMode mode)
        {
            syncRoot = new Object();
            handle = IntPtr.Zero;
            SxqR(false);
            Lxq7(true);
            SetName(name);
            SetReadOnly(readOnly);
            SetMode(mode);
            SetExtent(extent);
            SetScale(scale);
            // Open must come last because it reads every setting through the getters; called
            // earlier, it would pass unset values to the native open.
            Open();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Open()
        {
            // A second Open on an open stream does nothing, so the native open runs at most once
            // per handle.
            if (handle != IntPtr.Zero)
                return;
            handle = NativeMethods.MFz(GetName(), GetMode(), GetScale(), GetExtent(), IsReadOnly());
            // On failure the handle stays zero, so a later Open call tries again. The lookup
            // message is formatted with the mode.
            if (handle == IntPtr.Zero)
                throw new Exception(String.Format(StringResources.Lookup(8858), GetMode()));
        }

        public override long Position
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return position;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
                position = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override long GetPosition()
        {
            return Position;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override unsafe bool TryFill(IRasterImage image)
        {
            lock (syncRoot)
            {
                // Taken together, these checks let a read-only stream accept only 3-field images
                // and a writable stream accept anything but 3 fields. A 1-field image on a
                // read-only stream gets its own message before the general one.
                if (image.ColorInfo.FieldCount() == 3 && !(IsReadOnly()))
                    throw new Exception((String)StringResources.Lookup(9022));
                if (image.ColorInfo.FieldCount() == 1 && IsReadOnly())
                    throw new Exception((String)StringResources.Lookup(9074));
                if (image.ColorInfo.FieldCount() != 3 && IsReadOnly())
                    throw new Exception((String)StringResources.Lookup(9118));
                IntSize sz;
                sz = image.Size;
                // The size must match the extent exactly; a smaller or larger image is rejected
                // rather than scaled.
                if (!(sz.Equals(GetExtent())))
                    throw new Exception(StringResources.Lookup(9190));
                // The count goes up before the native call, so it counts a call that returns false
                // or throws.
                Position = GetPosition() + 1;
                PinnedBuffer buffer;
                // The header is a local on this stack frame, so the pointer handed to GTM is valid
                // only for this call. The result of GTM is returned as is.
                buffer = PinnedPool.CreateHeader(image);
                PinnedBuffer *f = &buffer;
                bool k;
                k = NativeMethods.GTM(handle, (nint)f);
                return k;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Close()
        {
            // Calling Close on an unopened stream does nothing; CTJ gets the handle by reference.
            if (handle != IntPtr.Zero)
                NativeMethods.CTJ(ref handle);
        }
    }
}
