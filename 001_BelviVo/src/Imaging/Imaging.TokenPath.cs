/*
 * Splits text into segments on a separator shared by every instance, dropping any segment that
 * starts with one of eight table-supplied prefixes. SharesAtLeast counts this path's segments
 * found in another path; Join rebuilds text without the dropped segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;

namespace Imaging
{
	internal class TokenPath
	{
		private string _prefix;
		private string _suffix;

		internal static object Separator;

		internal List<string> Segments { get; private set; }

		internal string Prefix
		{
			get { return _prefix; }
			private set { _prefix = value; }
		}

		internal string Suffix
		{
			get { return _suffix; }
			private set { _suffix = value; }
		}

		internal string Join
		{
			get { return string.Join((string) Separator, Segments); }
		}

		internal TokenPath(string text)
		{
			// RemoveEmptyEntries drops blanks from leading, trailing or doubled separators; with
			// Separator "/", the text "/a//b/" yields [a, b].
			var segments = text.Split(new[] {(string) Separator}, StringSplitOptions.RemoveEmptyEntries);
			Segments = new List<string>(segments);
			RemoveIfForbidden();
		}

		internal TokenPath(List<string> segments, string prefix, string suffix)
		{
			// Copying means later changes to the caller's list leave this path unchanged;
			// filtering runs before Prefix and Suffix are set.
			Segments = new List<string>(segments);
			RemoveIfForbidden();
			Prefix = prefix;
			Suffix = suffix;
		}

		internal bool SharesAtLeast(TokenPath other, int minNumCommon)
		{
			var numCommon = 0;
			foreach (var s in Segments)
			{
				// Duplicates count each time: segments [a, a] checked against another path's [a]
				// give numCommon 2.
				if (other.Contains2(s))
				{
					numCommon++;
				}
			}
			return numCommon >= minNumCommon;
		}

		internal bool Contains2(string segment)
		{
			return Segments.Contains(segment);
		}

		private void RemoveIfForbidden()
		{
			Segments = Segments.Where(id => IsAllowed(id)).ToList();
		}

		internal static bool IsAllowed(string id)
		{
			return !id.StartsWithCaseInvariant((string) StringTable.Lookup(214504)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214520)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214536)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214552)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214568)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214584)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214608)) &&
				!id.StartsWithCaseInvariant((string) StringTable.Lookup(214636));
		}
	}
}
