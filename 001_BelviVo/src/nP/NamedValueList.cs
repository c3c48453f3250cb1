/*
 * Plain data holder for a name, a list of strings, a label and a note, each read and set through
 * its own getter and setter method with no checks.
 */
namespace nP
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public class NamedValueList
	{
		string name;
		List<string> items;
		string label;
		string note;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string CVd() {
			return this.name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void qVv(string value) {
			this.name = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<string> qV1() {
			return this.items;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void vVQ(List<string> value) {
			this.items = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GVa() {
			return this.label;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void JVO(string value) {
			this.label = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string EVM() {
			return this.note;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void cVo(string value) {
			this.note = value;
		}

		/// <summary>
		/// Creates no list, so qV1 returns null until vVQ assigns one; the other fields also start
		/// null.
		/// </summary>
		public NamedValueList() {
			wqj.KAwEMz();
		}
	}
}
