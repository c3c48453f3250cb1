/*
 * Appends text lines to a log file in the Log folder under the app home directory, named from a
 * base name plus the date at construction. With a positive cache maximum, messages are buffered
 * and written as one batch once the buffer passes the maximum or a flush is forced; otherwise each
 * message is appended at once. Write errors are swallowed.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Management;

using LanraVia;

using Imaging;

namespace BelviVo
{
	public class Logging
	{
		internal string _file;
		List<string> _cache;
		int _cacheMax;

		/// <param name="cacheMaximum">0 if no cache ist desired</param>
		public Logging (string nameBase, int cacheMaximum = 20)
		{
			var logDir = Path.Combine (QvxApp.HomeDir, "Log");
			Helper.TryCreateDirectory (logDir, "");

			// The date is fixed here, so one instance keeps writing to the same file past
			// midnight.
			_file = Path.Combine (logDir, nameBase + "." + LanraVia.HelperX.DateToString (System.DateTime.Today, true) + ".log"); ;
			_cacheMax = cacheMaximum;
			if (_cacheMax > 0)
				_cache = new List<string>();
		}

		public void Write(string message, bool forceFlush = false)
		{
			if (string.IsNullOrEmpty (message))
				return;

			try {

			if (_cacheMax > 0)
			{
				_cache.Add(message);
				// With the default maximum of 20, the 21st message makes the count exceed 20 and
				// all 21 are written.
				if (_cache.Count > _cacheMax | forceFlush)
				{
					using (var stream = new FileStream (_file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
				
					using (var writer = new StreamWriter(stream))
					{
						foreach (var s in _cache)
							writer.WriteLine(s);
					}

					// If the write throws, this is skipped and the messages stay buffered for the
					// next batch.
					_cache.Clear();
				}
				return;
			}

			using (var stream = new FileStream (_file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
			using (var writer = new StreamWriter(stream))
				writer.WriteLine(message);

			}
			catch (Exception)
			{
				// if disk is full, this could crash
			}
		}



	}

}
