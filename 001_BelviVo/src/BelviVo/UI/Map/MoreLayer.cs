/*
 * Builds and shows a context menu of map layers that the user can switch on or off on a map
 * control. The static constructor creates the built-in layer list once: a text grid and a
 * day/night terminator. PopulateMapMenus feeds the menu from the OEM-configured map list instead.
 * In the menu, each null entry becomes a separator, and every other entry becomes a check item
 * that adds or removes its mark. GetMapMark looks up a map item by name in the MyMaps database and
 * wraps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.DefaultDbs;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Localization;
using LanraVia.Maps;

namespace BelviVo.UI.Map
{
    public class MoreLayer
    {
        // more layers that can be shown, or hidden.
        // like textgrid etc.
        private static readonly List<IMarkEx> _marks;

        static MoreLayer()
        {
            _marks = new List<IMarkEx>();

            // Both drawings share layer 10001, and both are wrapped with a null second argument.
            var grid = new Drawing
            {
                Name = AppResources.TextGrid,
                Flags = -2147483648 + 0x20000040,
                Layer = 10001,
            };

            var day_night = new Drawing
            {
                Name = AppResources.DayNightTerminator,
                Flags = -2147483648 + 0x00100040,
                Layer = 10001,
            };

            _marks.Add(new DrawingEx(grid, null));
            _marks.Add(new DrawingEx(day_night, null));
        }

        public static IMarkEx GetMapMark(object arg)
        {
            // The cast throws if arg is not a string.
            var arg2 = (string)arg;
            var db = QvxApp.DatabaseFactory.StandardDb(DbType.MyMaps);
            // The 'as' cast gives null when the found mark is not a MapItem, and that null is
            // still passed to MapEx.
            return new MapEx(db.FindFirstMark(arg2, eDatatypes.MapItem, 0) as MapItem, db);
        }

        public static void PopulateMapMenus(object arg, object arg2)
        {
            CustomizeLayerMenu(arg, arg2, QvxApp.OemConfig.Maps);
        }
        public static void PopulateDefaultMenu(object arg, object arg2)
        {
            // ToList hands the menu a copy, so the shared static list itself is not passed on.
            CustomizeLayerMenu(arg, arg2, _marks.ToList());
        }
        private static void CustomizeLayerMenu(object arg, object arg2, List<IMarkEx> markexs)
        {
            var mapcontrol = (IMapControlQvm3)arg2;

            var ctxmenu = new ContextMenuEx();
            foreach (var markex in markexs)
            {
                if (markex?.Mark == null)
                {
                    ctxmenu.Items.Add(new SeparatorMenuItem());
                    continue;
                }

                var allowedItinitially = GetAllowedItInitially(markex);

                var cmd = new PopupMenuCheckCommand(QvtClickMapLayer)
                {
                    Text = markex.Mark.Name,
                    AllowedInitially = allowedItinitially,
                    Checked = GetIsVisible(markex, mapcontrol),
                };
                ctxmenu.Items.Add(cmd, 0);

                // The local function captures this iteration's markex and mapcontrol. It decides
                // on the map control's current contents at click time, not on the item's Checked
                // value.
                void QvtClickMapLayer(object s, EventArgs e)
                {
                    if (mapcontrol.ContainsMark(markex))
                    {
                        mapcontrol.RemoveMark(markex);
                    }
                    else
                    {
                        mapcontrol.AddMark(markex);
                    }
                }
            }
            ctxmenu.ShowMenu((Control)arg);
        }

        private static LicenseFeature GetAllowedItInitially(IMarkEx markex)
        {
            var flags = markex.Mark.Flags;
            // Only these two exact values give None. For example, the grid's flags come to
            // -1610612672, which matches neither, so it gets OnlinePoiLayer.
            return flags == -1610612736 || flags == -2143289344 ? LicenseFeature.None : LicenseFeature.OnlinePoiLayer;
        }

        private static bool GetIsVisible(IMarkEx mapx, object arg)
        {
            var c = (IMapControlQvm3)arg;
            return c.ContainsMark(mapx);
        }
    }
}
