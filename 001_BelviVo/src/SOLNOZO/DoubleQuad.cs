/*
 * Internal value type grouping four doubles as public mutable fields.
 */
namespace SOLNOZO;

internal struct DoubleQuad
{
	public double First;

	public double Second;

	public double Third;

	public double Fourth;
}
