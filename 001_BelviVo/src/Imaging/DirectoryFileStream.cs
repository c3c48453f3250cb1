using System;
using System.IO;
using System.Linq;
using System.Threading;


namespace Imaging
{

	/// <summary>
	/// A stream that sources images from individual files on disk.
	/// </summary>
	public class DirectoryFileStream : SeekableStreamBase
	{
		long position;

		readonly object syncRoot = new object();

		DirectoryInfo directoryInfo;

		FileInfo[] files;

		Func<string, IRasterImage> loader = ImageFileExtensions.ToImage;

		/// <summary>
		/// Instantiates a new <see cref="DirectoryFileStream"/> based on files in a <paramref name="directory"/>
		/// </summary>
		/// <param name="directory">The directory.</param>
		/// <param name="searchPatterns">The search patterns.</param>
		/// <param name="sortByName">if set to <c>true</c> the files are sorted based on name.</param>
		/// <param name="recursive">if set to <c>true</c> the <paramref name="directory"/> is recursivly searched.</param>
		/// <exception cref="System.IO.DirectoryNotFoundException"></exception>
		public DirectoryFileStream (string directory, string[] searchPatterns, bool sortByName = true, bool recursive = false)
		{
			if (!Directory.Exists (directory))
				throw new DirectoryNotFoundException(string.Format("Directory not found: {0}", directory));

			var info = new DirectoryInfo (directory);
			Lxq7 (false);
			SxqR (true);
			SetDirectory (info);

			// Only TopDirectoryOnly or AllDirectories is possible here, so subfolders are either
			// fully included or ignored.
			var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

			if (sortByName)
			{
				// Natural ordering puts "img2" before "img10", so numbered frames play in
				// sequence; the comparer is built with true.
				SetFiles (PathExtensions.FindFiles(info, searchPatterns, searchOption)
					.OrderBy(f => f.FullName, new NaturalStringComparer(true)).ToArray());
			}
			else
			{
				SetFiles (PathExtensions.FindFiles (info, searchPatterns, searchOption).ToArray ());
			}
		}


		public override void Flush ()
		{
		}

		/// <summary>
		/// Closes this instance.
		/// </summary>
		public override void Close ()
		{
			// The file list is kept, so reading can start again from the first file after closing.
			position = 0;
		}

		/// <summary>
		/// Reads the internal.
		/// </summary>
		/// <param name="image">The image.</param>
		protected override bool ReadInternal (out IRasterImage image)
		{
			var lockTaken = false;

			try
			{
				// Holding the lock across the load and the increment keeps concurrent readers from
				// loading the same index or skipping one.
				Monitor.Enter(syncRoot, ref lockTaken);

				image = null;

				// Reading at or past the last file returns false with a null image and leaves the
				// position unchanged.
				if (Position >= GetLength()) return false;

				// The file is loaded before the position advances, so if the loader throws, the
				// same file is tried again on the next read.
				image = GetLoader()((string)GetFiles()[position].FullName);
				position++;

				return true;
			}
			finally
			{
				if (lockTaken) Monitor.Exit(syncRoot);
			}
		}

		/// <summary>
		/// Length
		/// </summary>
		/// <returns></returns>
        public override long GetLength ()
		{
            return GetFiles().Length;
		}

		/// <summary>
		/// Read Position
		/// </summary>
		public override long Position
		{
			get { return position; }
		}

		/// <summary>
		/// Seeks a particular image.
		/// </summary>
		/// <param name="offset">The offset to seek.</param>
		/// <param name="origin">From origin.</param>
        public override long Seek(long offset, SeekOrigin origin = SeekOrigin.Current)
		{
			// The base result is stored with a floor of 0; only the returned value is limited to
			// 0..GetLength(), so a later read past the end returns false.
			position = Math.Max (0, base.Seek (offset, origin));

            return Math.Max(0, Math.Min (position, GetLength()));
		}



		public DirectoryInfo GetDirectory() {
			return directoryInfo;
		}

		private void SetDirectory(DirectoryInfo value) {
			directoryInfo = value;
		}

		public FileInfo[] GetFiles() {
			return files;
		}

		private void SetFiles(FileInfo[] value) {
			files = value;
		}

		/// <summary>
		/// Gets the file name of the current file
		/// </summary>
		/// <value>The file.</value>
		public string CurrentPath ()
		{
			// Returns null once every file has been read, e.g. Position 3 with 3 files.
			return Position < GetFiles().Length ? (string)GetFiles()[Position].FullName : null;
		}

		public Func<string, IRasterImage> GetLoader() {
			return loader;
		}

		public void SetLoader(Func<string, IRasterImage> value) {
			if (value == null)
				new ArgumentNullException ("ResizeFunction");
			loader = value;
		}
	}
}
