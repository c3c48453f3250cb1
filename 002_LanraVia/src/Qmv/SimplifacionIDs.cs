/*
 * Gathers line records (row id, start node, end node, flag) in parallel lists, then Prepare copies
 * the records whose flag equals a given value into filtered lists and keeps the SQLite connection.
 * GetNextLine moves a cursor forward through the filtered records, skipping any whose flag is
 * zero. GetLine loads the matching POLYLINES row and zeroes that record's flag, so each record is
 * handed out at most once. The two match searches look ahead for unconsumed records that share a
 * node id. Prepare must run before the other calls; running it again rebuilds the filtered lists
 * and resets the cursor.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace LanraVia.Qmv
{
    public class SimplifacionIDs
    {
        /// <summary>
        /// These four lists stay aligned by index, so position k in each describes the same record.
        /// </summary>
        private List<long> _lineIds;
        private List<long> _node1;
        private List<long> _node2;
        private List<long> _lineIdsF;
        private List<long> _node1F;
        private List<long> _node2F;
        private List<int> _flags;
        private List<int> _flagsF;
        private SQLiteConnectionEx _connection;
        /// <summary>
        /// Cursor into the filtered lists; Prepare sets it to -1 so the first increment lands on
        /// index 0.
        /// </summary>
        private int _idx;

        public SimplifacionIDs()
        {
            _lineIds = new List<long>();
            _node1 = new List<long>();
            _node2 = new List<long>();
            _flags = new List<int>();
        }

        public void Add(long lineid, long node1, long node2, int flag)
        {
            _lineIds.Add(lineid);
            _node1.Add(node1);
            _node2.Add(node2);
            _flags.Add(flag);
        }

        /// <summary>
        /// Stays zero until Prepare sets it to the number of filtered records.
        /// </summary>
        public int Count { get; private set; }

        public void Prepare(int flag, SQLiteConnectionEx connection)
        {
            _connection = connection;
            _lineIdsF = new List<long>();
            _node1F = new List<long>();
            _node2F = new List<long>();
            _flagsF = new List<int>();

            for (int k = 0; k < _lineIds.Count; k++)
            {
                if (_flags[k] == flag)
                {
                    _lineIdsF.Add(_lineIds[k]);
                    _node1F.Add(_node1[k]);
                    _node2F.Add(_node2[k]);
                    _flagsF.Add(_flags[k]);
                }
            }
            Count = _lineIdsF.Count;
            _idx = -1;
        }

        /// <summary>
        /// Example: filtered flags [0, 5, 5] with the cursor at -1 skip index 0 and return index 1.
        /// When the end is reached, the out values are 0 and the result is null.
        /// </summary>
        public Line GetNextLine(out long nodestart, out long nodeend, out int idx)
        {
            do
            {
                _idx++;
            }
            while (_idx < Count && _flagsF[_idx] == 0);

            if (_idx < Count)
            {
                nodestart = NodeStart(_idx);
                nodeend = NodeEnd(_idx);
                idx = _idx;
                return GetLine(_idx);
            }
            nodestart = 0;
            nodeend = 0;
            idx = 0;
            return null;
        }

        public Line GetLine(int line_idx)
        {
            long lineId = _lineIdsF[line_idx];
            var ls = _connection.QueryVec<Line>("SELECT * from POLYLINES where rowid = ?", lineId);
            var l = ls.FirstOrDefault();
            // The flag is cleared even when no row is found, and also when the index came from a
            // match search, so GetNextLine will not return that record later.
            _flagsF[line_idx] = 0;
            return l;
        }

        public long NodeStart(int line_idx)
        {
            return _node1F[line_idx];
        }

        public long NodeEnd(int line_idx)
        {
            return _node2F[line_idx];
        }

        /// <summary>
        /// Only records after idx are searched, and 0 is returned when none match.
        /// </summary>
        public int LineIdxNodeMatchStart(int idx, long nodeid)
        {
            for (int k = idx + 1; k < Count; k++)
            {
                if (_flagsF[k] != 0)
                {
                    if (_node1F[k] == nodeid)
                        return k;
                }
            }
            return 0;
        }

        public int LineIdxNodeMatchEnd(int idx, long nodeid)
        {
            for (int k = idx + 1; k < Count; k++)
            {
                if (_flagsF[k] != 0)
                {
                    if (_node2F[k] == nodeid)
                        return k;
                }
            }

            return 0;
        }
    }
}
