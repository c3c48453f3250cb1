using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// One row per kind of table a database can get: a check box for the kind and the name of its
    /// new table. The kinds in selected start checked.
    /// </summary>
    public class LayoutCreateTables : StackLayout
    {
        static readonly EnumsConsts.eDatatypes[] Kinds =
        {
            EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track,
            EnumsConsts.eDatatypes.Drawing, EnumsConsts.eDatatypes.Photo, EnumsConsts.eDatatypes.Poi,
        };

        readonly Dictionary<EnumsConsts.eDatatypes, (CheckBox check, TextBox name)> _rows = new Dictionary<EnumsConsts.eDatatypes, (CheckBox, TextBox)>();

        public LayoutCreateTables(EnumsConsts.eDatatypes selected)
        {
            Orientation = Orientation.Vertical;
            Spacing = 6;
            foreach (var kind in Kinds)
            {
                var label = DbHelper.DatatypesToString(kind);
                var check = new CheckBox { Text = label, Checked = (selected & kind) != 0, Width = 120 };
                var name = new TextBox { Text = label, Width = 200 };
                _rows[kind] = (check, name);
                Items.Add(StandardLayouts.CreateHorizontalStack(check, name));
            }
        }

        /// <summary>The checked kinds.</summary>
        public EnumsConsts.eDatatypes Selected
        {
            get
            {
                var selected = EnumsConsts.eDatatypes.None;
                foreach (var row in _rows.Where(r => r.Value.check.Checked == true))
                    selected |= row.Key;
                return selected;
            }
        }

        /// <summary>The name of the new table of each checked kind.</summary>
        public Dictionary<EnumsConsts.eDatatypes, string> NewTableNames
        {
            get { return _rows.Where(r => r.Value.check.Checked == true).ToDictionary(r => r.Key, r => r.Value.name.Text); }
        }
    }
}
