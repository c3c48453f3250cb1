/*
 * Holds a command verb and its arguments, and renders them as one text line. ToString puts the
 * verb before a format string filled in with the arguments. When a resource manager is set, that
 * format is looked up by the key in Text; otherwise Text itself is the format. Append and
 * SetupCulture return the same instance, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace id {
	public class GCodeCommand {
		private String mCommand;
		private List<Object> mArguments;
		public String Command {
			get { return mCommand; }
			set { mCommand = value; }
		}
		public List<Object> Arguments {
			get {
				return mArguments;
			}
			set {
				mArguments = value;
			}
		}
		public String Text { get; set; }
		public Boolean IsResponse { get; set; }
		public System.Globalization.CultureInfo Culture { get; set; }
		public System.Resources.ResourceManager ResourceManager { get; set; }

		public GCodeCommand Append(params object[] data) {
			// Append replaces the arguments rather than adding to them, and it needs Arguments to
			// be assigned first.
			Arguments.Clear();
			Arguments.AddRange(data);
			return this;
		}
		public GCodeCommand SetupCulture(System.Globalization.CultureInfo culture) {
			Culture = culture;
			return this;
		}
		public override string ToString() {
			if (Culture == null) {
				// The fallback culture is stored, so later calls keep using the culture captured
				// here.
				Culture = System.Globalization.CultureInfo.CurrentCulture;
			}
			// Example: Command "G1", format "X{0} Y{1}" and arguments 5, 2 give "G1 X5 Y2".
			if (ResourceManager != null) {
				return Command + " "
					+ String.Format(Culture, ResourceManager.GetString(Text, Culture), Arguments.ToArray<Object>());
			} else if (Text != null) {
				return Command + " "
					+ String.Format(Culture, Text, Arguments.ToArray<Object>());
			} else {
				return Command;
			}
		}
	}
}
