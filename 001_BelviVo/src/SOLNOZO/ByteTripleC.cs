/*
 * Plain value type holding three bytes as public mutable fields.
 */
namespace SOLNOZO;

public struct ByteTripleC
{
	public byte First;

	public byte Second;

	public byte Third;
}
