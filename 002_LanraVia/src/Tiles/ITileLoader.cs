using System.Threading;
using System.Threading.Tasks;

namespace LanraVia.Tiles
{
	/// <summary>
	/// Hands out the image bytes of web map tiles by column, row and zoom.
	/// </summary>
	public interface ITileLoader
	{
		string LastError { get; }
		string LastTileInfo { get; }
		Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false);
	}
}
