/*
 * Builds a display string from a message kind, a format text and its arguments. Exc and DxK set
 * arguments and culture, then return the same instance so calls chain before ToString. With a
 * ResourceManager set by YVX, Text is a resource name looked up for Culture; otherwise Text is the
 * format string itself.
 */
namespace nP
{
	using System.Collections.Generic;
	using System.Globalization;
	using System.Resources;

	public class FormattedMessage
	{
		string kind;
		string text;
		bool designMode;
		List<object> args;
		CultureInfo culture;
		ResourceManager resources;

		public FormattedMessage() {
			wqj.KAwEMz();
			// Starts with an empty list so Exc and ToString work without first calling axf.
			this.args = new List<object>();
		}

		public string txy() {
			return this.kind;
		}

		public void Nxm(string value) {
			this.kind = value;
		}

		public string Text {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get {
				return this.text;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {
				this.text = value;
			}
		}

		public bool uxe() {
			return this.designMode;
		}

		public void Dxn(bool value) {
			this.designMode = value;
		}

		public List<object> XxH() {
			return this.args;
		}

		public void axf(List<object> value) {
			this.args = value;
		}

		public CultureInfo Culture {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get {
				return this.culture;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {
				this.culture = value;
			}
		}

		public ResourceManager HVD() {
			return this.resources;
		}

		public void YVX(ResourceManager value) {
			this.resources = value;
		}

		public FormattedMessage Exc(params object[] data) {
			// Clears and refills the current list rather than replacing it, so earlier arguments
			// are dropped and a list given to axf is changed in place.
			this.XxH().Clear();
			this.XxH().AddRange(data);
			return this;
		}

		public FormattedMessage DxK(CultureInfo value) {
			this.Culture = value;
			return this;
		}

		public override string ToString() {
			if (this.Culture == null) {
				this.Culture = CultureInfo.CurrentCulture;
			}
			if (this.HVD() != null) {
				return string.Concat(this.txy(), (string)GqN.tDvw(588), string.Format(this.HVD().GetString(this.Text, this.Culture), this.XxH().ToArray()));
			}
			// With neither resources nor Text, only the kind is returned, without the separator.
			if (this.Text == null) {
				return this.txy();
			}
			return string.Concat(this.txy(), (string)GqN.tDvw(588), string.Format(this.Text, this.XxH().ToArray()));
		}
	}
}
