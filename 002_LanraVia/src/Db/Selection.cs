using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Db
{
    /// <summary>
    /// The marks the user has chosen (in the explorer, on the map) or that a job works on.
    /// </summary>
    public class Selection : List<IMarkEx>
    {
        public Selection()
        {
        }

        public Selection(IEnumerable<IMarkEx> marks) : base(marks)
        {
        }

        public Selection(IMarkEx mark)
        {
            if (mark != null) Add(mark);
        }

        /// <summary>The first mark with its wrapper; null for an empty selection.</summary>
        public IMarkEx MarkExFirstItem => Count > 0 ? this[0] : null;

        /// <summary>The first mark; null for an empty selection.</summary>
        public IMark MarkFirstItem => MarkExFirstItem?.Mark;

        /// <summary>The kind of the first mark; None for an empty selection.</summary>
        public EnumsConsts.eDatatypes Datatype => MarkExFirstItem?.Datatype ?? EnumsConsts.eDatatypes.None;

        /// <summary>The database of the first mark, where marks put into this selection go.</summary>
        public ViewModel DestViewmodel => MarkExFirstItem?.Viewmodel;

        /// <summary>
        /// True when the first mark is a waypoint, route, track, drawing or photo that is not
        /// stored yet (Id 0).
        /// </summary>
        public bool IsBasicDatabaseMarkNew
        {
            get
            {
                var basic = EnumsConsts.eDatatypes.Waypoint | EnumsConsts.eDatatypes.Route | EnumsConsts.eDatatypes.Track | EnumsConsts.eDatatypes.Drawing | EnumsConsts.eDatatypes.Photo;
                return MarkFirstItem != null && MarkFirstItem.Id == 0 && (Datatype & basic) != 0;
            }
        }
    }
}
