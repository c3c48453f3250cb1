using System;
using System.IO;
using System.Linq;
using System.Threading;

// ReSharper disable ArrangeTypeModifiers

namespace id
{
    /// <summary>
    /// A readable source over a file or URL, opened through a native handle.
    /// </summary>
    public class ufK : ffj
    {
        private static readonly string[] SupportedUrlExtensions;
        private static readonly string[] SupportedFileExtensions;

        private string _path;

        /// <summary>
        /// Creates a new source for the given file or URL.
        /// </summary>
        /// <param name="url"></param>
        public ufK(string url)
        {
            // A path containing this token skips the existence and extension checks and is flagged
            // with false instead of true.
            if (url.Contains(Kc9.XpSl(33824)))
            {
                this.eYce(false);
            }
            else if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                var ext = Path.GetExtension(url);
                // Only the input extension is lowercased, so entries in the supported list must be
                // stored lowercase, including the leading dot that GetExtension returns, to match.
                if (SupportedUrlExtensions.Any(x => x.Equals(ext.ToLower())))
                {
                    this.eYce(true);
                }
                else
                {
                    throw new UriFormatException(string.Format(Kc9.XpSl(33846), string.Join(Kc9.XpSl(33944), SupportedUrlExtensions)));
                }
            }
            else if (File.Exists(url))
            {
                var ext = Path.GetExtension(url);
                if (SupportedFileExtensions.Any(x => x.Equals(ext.ToLower())))
                {
                    this.eYce(true);
                }
                else
                {
                    throw new UriFormatException(string.Format(Kc9.XpSl(34016), string.Join(Kc9.XpSl(33944), SupportedFileExtensions)));
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format(Kc9.XpSl(33952), url));
            }

            // The path must be stored before NYcO runs, because NYcO opens the handle from it.
            this._path = url;
            this.NYcO();
        }

        /// <summary>
        /// Opens the native handle if it is not open yet.
        /// </summary>
        public override void NYcO()
        {
            // Repeated calls keep the existing handle, so opening is idempotent.
            if (this.ve7 != IntPtr.Zero)
            {
                return;
            }

            this.ve7 = Qkn.SEH(this._path);
            if (this.ve7 == IntPtr.Zero)
            {
                throw new Exception(Kc9.XpSl(34104));
            }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        public override long Position
        {
            get => (long)Qkn.PEu(this.ve7, pkY.Position);
            protected set
            {
            }
        }

        /// <summary>
        /// Seeks the position in the current stream.
        /// </summary>
        /// <param name="offset">Byte offset relative to the origin parameter.</param><param name="origin">A value of type SeekOrigin indicating the reference point used to obtain the new position.</param>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        public override long oYcT(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            // The base computes the target, the native side is told it, and the position is read
            // back. The caller therefore gets the position the native handle reports.
            var newPosition = base.oYcT(offset, origin);
            Qkn.rE2(this.ve7, pkY.Position, newPosition);
            return this.Position;
        }
    }

    /// <summary>
    /// A folder in the file system.
    /// </summary>
    public class dfG : xke
    {
        /// <summary>
        /// Creates a new instance of the directory reference.
        /// </summary>
        /// <param name="path">The path to the directory.</param>
        /// <param name="pattern">The file patterns to match.</param>
        /// <param name="sorted">Set to true to sort the files by their full name.</param>
        /// <param name="recursive">Flag to search in sub-directories.</param>
        public dfG(string path, string[] pattern, bool sorted = true, bool recursive = false)
        {
            // The lock and the default stream factory are set before the directory check, so they
            // exist even on the path that throws.
            this._lock = new object();
            this.GeN(Ck8.UEG);
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException(string.Format(Kc9.XpSl(34218), path));
            }

            var directory = new DirectoryInfo(path);
            this.TYc9(false);
            this.eYce(true);
            this.SetDirectory(directory);
            SearchOption searchOption;
            if (recursive)
            {
                searchOption = SearchOption.AllDirectories;
            }
            else
            {
                searchOption = SearchOption.TopDirectoryOnly;
            }

            if (sorted)
            {
                // Files are ordered by full name using aKS, so the read order is stable across
                // runs.
                this.SetFiles(EKf.Elo(directory, pattern, searchOption).OrderBy(f => f.FullName, new aKS(true)).ToArray());
            }
            else
            {
                this.SetFiles(EKf.Elo(directory, pattern, searchOption).ToArray());
            }
        }

        /// <summary>
        /// Does nothing really.
        /// </summary>
        public override void NYcO()
        {

        }

        /// <summary>
        /// Resets the position to the first file.
        /// </summary>
        public override void Close()
        {
            // Closing only rewinds, so the next read starts again at the first file.
            this._position = 0;
        }

        /// <summary>
        /// Reads the entry at the given position.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        protected override bool ReadInternal(out PkP x)
        {
            var lockTaken = false;
            try
            {
                // Entering with lockTaken lets the finally block release the lock only if it was
                // really acquired.
                Monitor.Enter(this._lock, ref lockTaken);
                // The bounds check, the read and the increment all happen under one lock, so two
                // threads never receive the same file and never skip one.
                if (this.Position >= this.EYc8())
                {
                    x = null;
                    return false;
                }
                // The stream for the file is built by the factory while the lock is held.
                x = this.men().Invoke((this.let()[this._position]).FullName);
                this._position++;
                return true;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this._lock);
                }
            }
        }

        /// <summary>
        /// Gets the number of files in this directory.
        /// </summary>
        public override long EYc8() => this.let().Length;

        /// <summary>
        /// Returns the position in this directory.
        /// </summary>
        public override long Position => this._position;

        /// <summary>
        /// Changes the position within the directory.
        /// </summary>
        public override long oYcT(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            // The raw result is stored floored at 0, and only the returned value is clamped to the
            // range 0 to the file count. For example, with 5 files and a seek to 7, the stored
            // position is 7 and 5 is returned. A following read then returns false.
            this._position = Math.Max(0, (long)base.oYcT(offset, origin));

            return Math.Max(0, Math.Min(this._position, (long)this.EYc8()));
        }

        private long _position;

        private readonly object _lock;

        /// <summary>
        /// Gets the directory.
        /// </summary>
        public DirectoryInfo BeK() => this._directory;
        private void SetDirectory(DirectoryInfo value) => this._directory = value;
        private DirectoryInfo _directory;

        /// <summary>
        /// Gets the files.
        /// </summary>
        public FileInfo[] let() => this._files;
        private void SetFiles(FileInfo[] value) => this._files = value;
        private FileInfo[] _files;

        /// <summary>
        /// Returns the next file.
        /// </summary>
        public string Eex()
        {
            // Peeks at the file at the current position without advancing or taking the lock. It
            // returns null once every file has been read.
            if (this.Position >= let().Length)
            {
                return null;
            }

            return let()[Position].FullName;
        }

        /// <summary>
        /// Gets the function to construct streams.
        /// </summary>
        public Func<string, PkP> men() => this._streamFactory;

        /// <summary>
        /// Sets the construction function to construct streams.
        /// </summary>
        public void GeN(Func<string, PkP> value)
        {
            if (value == null)
            { new ArgumentNullException(Kc9.XpSl(34272)); }
            this._streamFactory = value;
        }
        private Func<string, PkP> _streamFactory;
    }
}
