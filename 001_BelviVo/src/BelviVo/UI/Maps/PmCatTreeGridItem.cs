/*
 * Shows one map category as a row in the map tree grid. The row's icon comes from the map's POI
 * source and is cached by category icon, render theme and size. Its visibility is read from and
 * written to the owning MapEx, and each change is announced to every map in the maps manager.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Portal;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Concurrent;

namespace BelviVo.UI.Maps
{
    public class PmCatTreeGridItem : PmTreeGridItem
    {
        private Category _category { get; set; }
        /// <summary>
        /// Shared by all category rows, so the same icon under two render themes is cached twice.
        /// </summary>
        private static ObjectCache<string, Image> _listIconCache = new ObjectCache<string, Image>();

        public PmCatTreeGridItem(IMarkEx m, Category c) : base(m)
        {
            _category = c;
        }

        protected override Image Icon
        {
            get
            {
                Image r = null;
                int sz = 16;
                var pss  = (MarkEx as MapEx).PoiSource;
                // For icon "park", theme "Night" and size 16, the key is "park_Night_16".
                var icon = _category.Icon + "_" + pss.RenderthemeEx.Name + "_" + sz;
                try
                {
                    if (_listIconCache.TryGetValue(icon, out r))
                    {
                        return r;
                    }
                    object o = pss.GetListIcon(_category.Icon);
                    r = null;
                    // Only byte data is converted and cached; a Bitmap from the source is used as
                    // is and is fetched again on the next call.
                    if (o is byte[] b)
                    {
                        r = b.BytesBitmap("", sz);
                        _listIconCache.AddItem(icon, r);
                    }
                    else if (o is Bitmap b2)
                        r = b2;
                }
                catch (Exception) { }
                // Exceptions are swallowed, so a failed lookup usually leaves r null and the row
                // shows no icon.
                return r;
            }
        }

        public override string NameStatus
        {
            get
            {
                return _category.Label;
            }
        }

        public override bool Visible
        {
            get
            {
                return (MarkEx as MapEx).GetCatVisible(_category);
            }
            set
            {
                (MarkEx as MapEx).SetCatVisible(_category, value);
                Selection selection = new Selection(MarkEx);
                foreach (var m in QvxApp.MapsManager)
                {
                    // Surface categories report a Visibility change and all others a Custom one,
                    // sent to each map rather than only the active one.
                    m.UpdateAfterChange(selection, null, _category.IsSurface ? WhatsChanging.Visibility : WhatsChanging.Custom);
                }
            }
        }
    }
}
