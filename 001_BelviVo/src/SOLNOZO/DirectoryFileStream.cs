/*
 * Serves a folder's files as a stream of features. The constructor collects the files that match
 * the search patterns, optionally searching subfolders and ordering them by full path. Each read
 * passes the path at the current index to the feature reader delegate and then advances. That
 * index is the only cursor: Close resets it and cpMe moves it, while the file list stays fixed
 * after construction. Concurrent ReadInternal calls take a lock around the check-read-advance
 * step, so they never receive the same index.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
    public class DirectoryFileStream : FGU
    {
        /// <summary>
        /// Index into files of the next file to read; it never drops below 0, but after a seek it
        /// may exceed the file count.
        /// </summary>
        private long position;
        private object syncLock;
        private DirectoryInfo directory;
        private FileInfo[] files;
        /// <summary>
        /// Turns a file's full path into a feature; the constructor sets it to rMZ.RVl through aSv.
        /// </summary>
        private Func<string, GGQ> featureReader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DirectoryFileStream(string directoryPath, string[] searchPatterns, bool sortByName = true, bool recursive = false)
        {
            g3U.X6TCvz();
            syncLock = new object();
            aSv(rMZ.RVl);
            if (!Directory.Exists(directoryPath))
            {
                throw new DirectoryNotFoundException(string.Format("Directory: {0} does not exist!", directoryPath));
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
            vpMH(false);
            upMa(true);
            eS7(directoryInfo);
            // With recursive set, matching files in every subfolder are included, not just the top
            // folder.
            SearchOption searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            if (sortByName)
            {
                // Read order follows the full paths as ordered by the nvj comparer rather than the
                // order hvc.HlH enumerates them in.
                XSC(hvc.HlH(directoryInfo, searchPatterns, searchOption)
                    .OrderBy(f => f.FullName, new nvj(true))
                    .ToArray());
            }
            else
            {
                XSC(hvc.HlH(directoryInfo, searchPatterns, searchOption).ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TpMv()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Close()
        {
            // Only rewinds the cursor; the file list and reader are kept, so reading can start
            // over without rescanning the folder.
            position = 0L;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool ReadInternal(out GGQ feature)
        {
            lock (syncLock)
            {
                feature = null;
                // With three files, a read at position 2 returns the third file and moves to 3;
                // the next read sees 3 >= 3 and returns false with a null feature, as does any
                // read after a seek past the end.
                if (Position >= IpMs())
                {
                    return false;
                }
                // The reader delegate runs while the lock is held, so a slow reader blocks other
                // reads on this stream.
                feature = rS3()(OSH()[position].FullName);
                position++;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public override long IpMs()
        {
            return OSH().Length;
        }

        public override long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return position;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long cpMe(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            position = Math.Max(0L, base.cpMe(offset, origin));
            // The stored position is what the base returned, floored at 0; only the returned value
            // is clamped to 0..count.
            return Math.Max(0L, Math.Min(position, IpMs()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public DirectoryInfo qSU()
        {
            return directory;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        private void eS7(DirectoryInfo value)
        {
            directory = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public FileInfo[] OSH()
        {
            return files;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        private void XSC(FileInfo[] value)
        {
            files = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string uSm()
        {
            // Past the end, including after a seek beyond the count, there is no current file and
            // null is returned instead of indexing out of range.
            if (Position >= OSH().Length)
            {
                return null;
            }
            return OSH()[Position].FullName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public Func<string, GGQ> rS3()
        {
            return featureReader;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void aSv(Func<string, GGQ> value)
        {
            if (value == null)
            {
                new ArgumentNullException((string)p31.wPlS(36152));
            }
            featureReader = value;
        }
    }
}
