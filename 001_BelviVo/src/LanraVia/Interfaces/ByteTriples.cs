/*
 * Three structs with the same three-byte field layout; as distinct types, none can be assigned to
 * another without copying fields.
 */
namespace LanraVia.Interfaces
{
	public struct ByteTripleA
	{
		public byte First;
		public byte Second;
		public byte Third;
	}

	public struct ByteTripleB
	{
		public byte First;
		public byte Second;
		public byte Third;
	}

	public struct ByteTripleC
	{
		public byte First;
		public byte Second;
		public byte Third;
	}
}
