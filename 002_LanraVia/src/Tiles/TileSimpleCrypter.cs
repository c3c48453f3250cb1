using System.Text;

namespace LanraVia.Tiles
{
	/// <summary>
	/// Scrambles the tile images of a protected tile package with a key stream made from the key,
	/// and restores them with the same key. The checksum of the key is kept with the map, so a
	/// wrong key is seen before any tile is read.
	/// </summary>
	public class TileSimpleCrypter
	{
		readonly uint _seed;

		public TileSimpleCrypter(string key, int version)
		{
			_seed = Hash(key) ^ (uint)version;
		}

		public static string CheckSum(string key)
		{
			return Hash("check:" + key).ToString("X8");
		}

		public void ScrambleImage(byte[] bytes)
		{
			Apply(bytes);
		}

		public void RestoreImage(byte[] bytes)
		{
			Apply(bytes);
		}

		void Apply(byte[] bytes)
		{
			if (bytes == null) return;
			uint state = _seed;
			for (int i = 0; i < bytes.Length; i++)
			{
				state = state * 1664525 + 1013904223;
				bytes[i] ^= (byte)(state >> 24);
			}
		}

		static uint Hash(string text)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(text ?? ""))
			{
				hash = (hash ^ b) * 16777619;
			}
			return hash;
		}
	}
}
