/*
 * Opens a native source from a path or URL after checking where it comes from and what extension
 * it has. The constructor takes one of three branches and sets the stream flag. It then stores the
 * path and only after that calls Open, because Open reads the stored path. Position is read live
 * from the native source, and Seek writes its target there and reads the result back.
 */
namespace Imaging
{
    using System;
    using System.IO;
    using System.Linq;

    public class ResourceStream:NativeHandleStream {
        public ResourceStream(string path) {
            // A path containing this looked-up marker skips both the existence check and the
            // extension check, and gets the flag set to false.
            if (path.Contains(StringResources.Lookup(8348)))
            {
                this.SetStreamFlag(false);
            }
            else if (Uri.IsWellFormedUriString(path, UriKind.Absolute)) {
                var extension = Path.GetExtension(path);
                // Path.GetExtension keeps the leading dot, and the value is lowered before an
                // exact match, so entries only match if they are lower-case.
                if (Enumerable.Any(remoteExtensions, x => x.Equals(extension.ToLower())))
                    this.SetStreamFlag(true);
                else
                    throw new UriFormatException(
                        string.Format(StringResources.Lookup(8370), string.Join(StringResources.Lookup(8468), remoteExtensions))
                    );
            }
            else {
                if (!File.Exists(path)) {
                    throw new FileNotFoundException(string.Format(StringResources.Lookup(8476), path));
                }

                var extension = Path.GetExtension(path);
                if (Enumerable.Any(fileExtensions, x => x.Equals(extension.ToLower())))
                    this.SetStreamFlag(true);
                else
                    throw new UriFormatException(
                        string.Format(StringResources.Lookup(8540), string.Join(StringResources.Lookup(8468), fileExtensions))
                    );
            }

            this.source = path;
            this.Open();
        }

        public override long Position {
            get => (long)NativeMethods.GetValue(
                this.nativeHandle,
                NativeProperty.Position
            );

            // The setter discards its value; position changes reach the native source only through
            // Seek.
            protected set {
            }
        }

        public override long Seek(long offset, SeekOrigin origin = SeekOrigin.Current) {
            var target = base.Seek(offset, origin);
            NativeMethods.SetValue(this.nativeHandle, NativeProperty.Position, target);
            // Returns the position read back from the native source, which can differ from the
            // requested target.
            return this.Position;
        }

        public override void Open() {
            if (this.nativeHandle != IntPtr.Zero)
                return;

            this.nativeHandle = NativeMethods.OpenSource(this.source);
            if (this.nativeHandle == IntPtr.Zero) {
                throw new Exception(StringResources.Lookup(8628));
            }
        }

        static readonly string[] remoteExtensions = new[] {
            StringResources.Lookup(426), StringResources.Lookup(8678),
        };

        static readonly string[] fileExtensions = new[] {
            StringResources.Lookup(426), StringResources.Lookup(8692), StringResources.Lookup(8704), StringResources.Lookup(8678), StringResources.Lookup(8718),
        };

        readonly string source;
    }
}
