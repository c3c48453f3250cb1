using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer.Dialogs
{
    /// <summary>
    /// The tables a new database part can get: one check box and one name box per kind of record.
    /// The kinds checked at the start are those given.
    /// </summary>
    public class LayoutCreateTables : StackLayout
    {
        static readonly EnumsConsts.eDatatypes[] Kinds =
        {
            EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track,
            EnumsConsts.eDatatypes.Poi, EnumsConsts.eDatatypes.Photo, EnumsConsts.eDatatypes.Drawing
        };

        readonly Dictionary<EnumsConsts.eDatatypes, CheckBox> _checks = new Dictionary<EnumsConsts.eDatatypes, CheckBox>();
        readonly Dictionary<EnumsConsts.eDatatypes, TextBox> _names = new Dictionary<EnumsConsts.eDatatypes, TextBox>();

        public LayoutCreateTables(EnumsConsts.eDatatypes selected)
        {
            Orientation = Orientation.Vertical;
            Spacing = 6;
            foreach (var kind in Kinds)
            {
                var check = new CheckBox { Text = DbHelper.DatatypesToString(kind), Checked = (selected & kind) != 0, Width = 120 };
                var name = new TextBox { Text = DbHelper.DatatypesToString(kind), Width = 180 };
                _checks[kind] = check;
                _names[kind] = name;
                Items.Add(new StackLayout { Orientation = Orientation.Horizontal, Spacing = 6, Items = { check, name } });
            }
        }

        /// <summary>The kinds that are checked.</summary>
        public EnumsConsts.eDatatypes Selected
        {
            get
            {
                EnumsConsts.eDatatypes result = 0;
                foreach (var kind in Kinds)
                    if (_checks[kind].Checked == true)
                        result |= kind;
                return result;
            }
        }

        /// <summary>The names of the tables to create, by kind: only the checked kinds.</summary>
        public Dictionary<EnumsConsts.eDatatypes, string> NewTableNames
        {
            get
            {
                var result = new Dictionary<EnumsConsts.eDatatypes, string>();
                foreach (var kind in Kinds)
                    if (_checks[kind].Checked == true)
                        result[kind] = _names[kind].Text;
                return result;
            }
        }
    }
}
