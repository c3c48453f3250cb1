namespace SylaNor.Maps.Source.Sqlite
{
	/// <summary>
	/// Store. Oruxmaps map informations
	/// </summary>
	public class OruxmapsTile
	{
		private int _x;
		private int _y;
		private int _z;
		private byte[] _image;

		/// <summary>
		/// Tile x number
		/// </summary>
		public int x
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// Tile y number
		/// </summary>
		public int y
		{
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// Zoom
		/// </summary>
		public int z
		{
			get { return _z; }
			set { _z = value; }
		}

		/// <summary>
		/// Image data
		/// </summary>
		public byte[] image
		{
			get { return _image; }
			set { _image = value; }
		}

		/// <summary>
		/// SQL statement to create the internal Oruxmaps database
		/// </summary>
		public static string CreateTableCommand
		{
			// The primary key allows one row per x, y, z combination; IF NOT EXISTS lets this run
			// again on an existing database.
			get { return "CREATE TABLE IF NOT EXISTS \"mapTiles\" ([x] INTEGER  NULL, [y] INTEGER  NULL, [z] INTEGER  NULL, [image] BLOB  NULL, PRIMARY KEY(\"x\",\"y\",\"z\"));"; }
		}

		/// <summary>
		/// SQL statement to create an index on the table to speed up selects
		/// </summary>
		public static string CreateIndexCommand
		{
			// With z leading, lookups by zoom alone or zoom plus x can use this index.
			get { return "CREATE INDEX IF NOT EXISTS \"tile_index\" on \"mapTiles\" (\"z\", \"x\", \"y\",\"image\");"; }
		}
	}
}
