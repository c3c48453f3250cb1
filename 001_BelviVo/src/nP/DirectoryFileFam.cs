/*
 * Serves the files of a directory listing, in array order, as a sequence of tiles. Each read
 * passes the next file's full path to the OnCreateTile callback and advances one shared position.
 * Seeking moves that same position, and Close rewinds it to the first file.
 */
using System;
using System.IO;
using System.Linq;

namespace nP
{
    public class DirectoryFileFam : IselFm
    {
        #region Variables

        /// <summary>
        /// Index of the next file to read. It is never negative after a seek, but it can exceed the
        /// file count.
        /// </summary>
        private long _position;

        private object _syncRoot = new object();

        private DirectoryInfo _baseDirectory;

        /// <summary>
        /// Reading, counting and CurrentFile all dereference this array directly, so it must be
        /// assigned first.
        /// </summary>
        private FileInfo[] files;

        private global::System.Func<string, IselTileInfo> _createTile;

        #endregion

        #region Properties

        public DirectoryInfo BaseDirectory { get => _baseDirectory; private set => _baseDirectory = value; }

        public FileInfo[] Files { get => files; private set => files = value; }

        public string CurrentFile
        {
            get
            {
                // After every file has been read, the position equals Files.Length, so null marks
                // the end instead of an index exception.
                if (Position < Files.Length)
                {
                    return Files[Position].FullName;
                }
                return null;
            }
        }

        /// <summary>
        /// ReadInternal calls this without a null check, so it must be set before the first read.
        /// </summary>
        public global::System.Func<string, IselTileInfo> OnCreateTile { get => _createTile; set => _createTile = value; }
        #endregion

        public override void HqgC()
        {
        }

        public override void Close()
        {
            _position = 0;
        }

        protected override bool ReadInternal(out IselTileInfo tile)
        {
            lock (_syncRoot)
            {
                // The bounds check and the post-increment share one lock, so concurrent readers
                // never receive the same file, and a position moved past the end by seeking also
                // returns false.
                if (_position < Files.Length)
                {
                    tile = OnCreateTile(Files[_position++].FullName);
                    return true;
                }
                else
                {
                    tile = null;
                }
                return false;
            }
        }

        public override long pqgu()
        {
            return Files.Length;
        }

        public override long Position
        {
            get
            {
                return _position;
            }
        }

        public override long oqgv(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            // Clamping to 0 keeps Files[_position] from ever being indexed below zero.
            _position = Math.Max(0L, base.oqgv(offset, origin));

            // The stored position is floored at 0 but not capped, only the returned value is:
            // seeking to 7 in a folder of 5 files stores 7 and returns 5.
            return Math.Max(0L, Math.Min(_position, pqgu()));
        }
    }
}
