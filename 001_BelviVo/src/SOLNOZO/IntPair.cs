/*
 * Plain value type holding two ints as public mutable fields.
 */
namespace SOLNOZO;

public struct IntPair
{
	public int First;

	public int Second;
}
