/*
 * Plain value type holding three bytes as public mutable fields.
 */
namespace SOLNOZO;

public struct ByteTripleA
{
	public byte First;

	public byte Second;

	public byte Third;
}
