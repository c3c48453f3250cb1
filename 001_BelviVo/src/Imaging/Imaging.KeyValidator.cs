/*
 * Classifies a key string: a table-supplied prefix rejects it; otherwise either six dash-separated
 * groups or a fixed dash/underscore layout accepts it.
 */
using System;
using System.Linq;

namespace Imaging
{
	internal class KeyValidator
	{
		internal static bool IsValidKey(object typeObj)
		{
			var type = (string) typeObj;
			if (type.StartsWith((string) StringTable.Lookup(13792)))
				return false;
			else
			{
				if (HasValidSegments(typeObj))
					return true;
			}
			return HasValidFormat(typeObj);
		}

		internal static bool HasValidSegments(object typeObj)
		{
			var segments = ((string) typeObj).Split('-').ToList();
			// Example: "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-FFFFF" gives six five-character groups and
			// passes; a doubled dash yields an empty group that fails.
			return segments.Count == 6 && segments.TrueForAll(s => s.Length == 5);
		}

		internal static bool HasValidFormat(object tdoObj)
		{
			var tdo = (string) tdoObj;
			if (tdo.Length > 15)
			{
				if (tdo[5] == '-')
				{
					if (tdo[11] == '_')
						return true;
				}
			}
			return false;
		}
	}
}
