/*
 * Row class that sqlite-net maps to a table, where each row stores one tile's bytes, found through
 * separately indexed Z, X and Y columns.
 */
using SQLite;

namespace LanraVia.Db
{
    public class MapTile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Each coordinate gets its own single-column index rather than one composite index over Z,
        /// X and Y.
        /// </summary>
        [Indexed]
        public int Z { get; set; }
        [Indexed]
        public int X { get; set; }
        [Indexed]
        public int Y { get; set; }

        public byte[] Tile { get; set; }

        public override string ToString()
        {
            return string.Format("[Maptile: Z={0}, X={1}, Y={2}]", Z, X, Y);
        }
    }
}
