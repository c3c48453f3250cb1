using System;
using System.IO;
using System.Linq;

namespace CALRIRO
{
    /// <summary>
    /// Represents a multifile stream over the files of a directory.
    /// </summary>
    public class MultiFileStream : c22
    {
        public MultiFileStream(string directory, string[] fileExtensions, bool sorted = true, bool allDirectories = false)
        {
            Source = l27.AP5;

            // A missing directory fails here, before any file search is made.
            if (!System.IO.Directory.Exists(directory))
                throw new DirectoryNotFoundException(string.Format("Directory {0} not found.", directory));

            DirectoryInfo dirFrom = new DirectoryInfo(directory);

            BPo0(false);
            NPoN(true);

            Directory = dirFrom;

            var opt = allDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            // Files are gathered once at construction, so later changes to the directory are not
            // seen.
            var files = tjk.j4o(dirFrom, fileExtensions, opt);

            // Sorting compares full paths with mjp, so files from subdirectories are ordered by
            // their whole path, not by name alone.
            if (!sorted)
                Files = files.ToArray();
            else
                Files = files.OrderBy(f => f.FullName, new mjp(true)).ToArray();
        }

        public override void sPom() { }

        /// <summary>
        /// Only rewinds; the file list stays as it is.
        /// </summary>
        public override void Close()
        {
            _position = 0;
        }

        /// <summary>
        /// Gets the number of files of the <see cref="CALRIRO.MultiFileStream"/>.
        /// </summary>
        /// <value>The number of files.</value>
        public override long jPow()
        {
            return Files.Length;
        }

        private long _position;
        public override long Position
        {
            get { return _position; }
        }

        public override long BPoy(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            // The returned value is kept within 0 to the file count: with 5 files, a base result
            // of 7 or -2 returns 5 or 0.
            _position = Math.Max(0, base.BPoy(offset, origin));

            return Math.Max(0, Math.Min(_position, jPow()));
        }

        /// <summary>
        /// Gets the directory.
        /// </summary>
        /// <value>The directory.</value>
        public DirectoryInfo Directory { get; private set; }

        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <value>The files.</value>
        public FileInfo[] Files { get; private set; }

        /// <summary>
        /// Gets the current file path.
        /// </summary>
        /// <value>The current file path.</value>
        public string CurrentFilePath
        {
            get
            {
                // Null once Position reaches the file count, which marks the end.
                return Position < Files.Length ? Files[Position].FullName : null;
            }
        }

        private object _lock = new object();

        public Func<string, y2m> Source
        {
            get { return _source; }
            set
            {
                _source = value;
            }
        }
        private Func<string, y2m> _source;
    }
}
