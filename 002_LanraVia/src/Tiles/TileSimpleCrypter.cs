using System;
using System.Security.Cryptography;
using System.Text;

namespace LanraVia.Tiles
{
	/// <summary>
	/// Scrambles the tile images of a protected tile package with the key, and restores them with
	/// the same key (each byte XORed with the key's bytes in turn). The checksum of the key is kept
	/// with the map, so a wrong key is seen before any tile is read. Packages scrambled by another
	/// program's scheme can't be read with this.
	/// </summary>
	public class TileSimpleCrypter
	{
		readonly byte[] _key;

		public TileSimpleCrypter(string key, int version)
		{
			_key = Encoding.UTF8.GetBytes(key ?? "");
		}

		public static string CheckSum(string key)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key ?? "")));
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
			if (bytes == null || _key.Length == 0) return;
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= _key[i % _key.Length];
			}
		}
	}
}
