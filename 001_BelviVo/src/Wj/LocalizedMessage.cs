/*
 * Holds a message key with either literal format text or a resource name, plus arguments and a
 * culture. ToString renders the key, a string from hHR.fIHj, then the formatted text. The With
 * methods return the same instance so calls can be chained.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace Wj
{
	public class LocalizedMessage
	{
		public LocalizedMessage()
		{
			Arguments = new List<object>();
		}

		public string Key { get; set; }

		public string Text { get; set; }

		public bool Flag { get; set; }

		public List<object> Arguments { get; set; }

		public CultureInfo Culture { get; set; }

		public ResourceManager Resources { get; set; }

		public LocalizedMessage WithArguments(params object[] args)
		{
			// Replaces rather than appends, so repeated calls keep only the last set of arguments.
			Arguments.Clear();
			Arguments.AddRange(args);
			return this;
		}

		public LocalizedMessage WithCulture(CultureInfo culture)
		{
			Culture = culture;
			return this;
		}

		public override string ToString()
		{
			// The fallback is stored, so this instance keeps the culture from its first rendering.
			if (Culture == null)
			{
				Culture = CultureInfo.CurrentCulture;
			}
			// With Resources set, Text is a resource name, not a format string.
			if (Resources != null)
			{
				return Key + hHR.fIHj(190) + string.Format(Culture, Resources.GetString(Text, Culture), Arguments.ToArray());
			}
			if (Text == null)
			{
				return Key;
			}
			return Key + hHR.fIHj(190) + string.Format(Culture, Text, Arguments.ToArray());
		}
	}
}
