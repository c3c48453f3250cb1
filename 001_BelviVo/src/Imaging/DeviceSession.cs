/*
 * Wraps one native device, chosen by index, as a stream whose settings are read and written
 * through NativeMethods. The constructor sets two stream options and then opens the device, so a
 * constructed object holds a non-zero handle or the constructor has thrown. Each getter and setter
 * passes that handle and a NativeProperty tag to the shared GetValue and SetValue calls.
 * CountDevices is static and keeps no handle open.
 */
namespace Imaging
{
    using System;

    public class DeviceSession:NativeHandleStream {
        /// <summary>
        /// Index passed to NativeMethods.OpenDevice; it does not change after construction, so any
        /// later Open call targets the same device.
        /// </summary>
        int deviceIndex;

        public DeviceSession(int index=0) {
            this.deviceIndex = index;
            this.SetStreamFlag(false);
            this.ApplyStreamOption(true);
            // Open runs last, so both stream options are already applied when the native handle is
            // created.
            this.Open();
        }

        public override void Open() {
            // A non-zero handle means the device is open, so repeated calls do nothing and never
            // open a second handle.
            if (!(this.nativeHandle == IntPtr.Zero))
            {
                return;
            }

            // A zero handle from OpenDevice means failure; the field then stays zero, so a later
            // Open call tries again.
            this.nativeHandle = NativeMethods.OpenDevice(this.deviceIndex);
            if(this.nativeHandle == IntPtr.Zero)
                throw new Exception(StringResources.Lookup(8200));
        }

        public double GetVolume() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Volume
            );
        }

        public void SetVolume(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Volume, value);
        }

        public double GetPan() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Pan
            );
        }

        public void SetPan(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Pan, value);
        }

        public double GetReverb() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Reverb
            );
        }

        public void SetReverb(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Reverb, value);
        }

        public double GetChorus() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Chorus
            );
        }

        public void SetChorus(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Chorus, value);
        }

        public double GetTreble() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Treble
            );
        }

        public void SetTreble(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Treble, value);
        }

        public double GetBass() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Bass
            );
        }

        public void SetBass(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Bass, value);
        }

        public IntSize GetHandle() {
            return NativeMethods.GetSize(this.nativeHandle);
        }

        public void AttachHandle(IntSize value) {
            NativeMethods.SetSize(this.nativeHandle, value);
        }

        public double GetDepth() {
            return NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Depth
            );
        }

        public void SetDepth(double value) {
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Depth, value);
        }

        public static int CountDevices() {
            var handle = IntPtr.Zero;
            var count = 0;
            // Probes indices 0, 1, 2 and so on, closing each one, and stops at the first that
            // fails: if 0 and 1 open and 2 fails, the result is 2, whatever higher indices would
            // do.
            while (true) {
                handle = NativeMethods.OpenDevice(count);
                if(handle == IntPtr.Zero)
                    break;
                NativeMethods.CloseDevice(ref handle);
                count++;
            }

            return count;
        }
    }
}
