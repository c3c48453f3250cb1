/*
 * Declares TileCache, a class with no state and an empty constructor.
 */
namespace LanraVia.Tiles
{
	public class TileCache
	{
		public TileCache()
		{
		}
	}
}
