/*
 * Plain data holder for a parsed verb, its arguments and its text forms.
 */
using System;
using System.Collections.Generic;

namespace id {
	public class ParsedCommand {
		public String Command { get; set; }
		public List<String> Arguments { get; set; }
		public String RawText { get; set; }
		public String DeviceCommand { get; set; }
	}
}
