/*
 * Pushes a selection change out to the open views, one at a time, each update awaited before the
 * next. The order is every map, then every explorer, then the info dialogs, then the extra
 * updaters. The selection and change kind are bundled into one context shared by all of these
 * steps.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;

namespace BelviVo.UI
{
    public partial class CommandManager : ISelectionUpdater
    {
        public async Task UpdateAfterChange(Selection selection, Control control = null, WhatsChanging whatschanging = WhatsChanging.Everything)
        {
            var context = new ChangeCommandContext();
            context.selection = selection;
            context.whatschanging = whatschanging;
            try
            {
                // Database selections go through UpdateAfterNew and return early, skipping every
                // per-view update below.
                if (context.selection.IsDbs)
                {
                    await UpdateAfterNew(context.selection, false);
                    return;
                }

                foreach (MapControlWithToolbar map in QvxApp.MapsManager)
                {
                    // Maps are passed null instead of the caller's control.
                    await map.UpdateAfterChange(context.selection, null, context.whatschanging);
                }

                // Info-only changes skip the explorers, while maps and info dialogs still update.
                if (context.whatschanging != WhatsChanging.InfoOnly)
                {
                    foreach (XplorerControlWithToolbar xplorer in QvxApp.XplorerManager)
                    {
                        await xplorer.UpdateAfterChange(context.selection, control, context.whatschanging);
                    }
                }

                await QvxApp.XplorerManager.InfoDialogs.UpdateAfterChange(context.selection, control, context.whatschanging);
                // Extra updaters run synchronously, last, each through the shared context's
                // ApplyChange.
                _moreUpdater.ForEach(context.ApplyChange);
            }
            catch (Exception)
            {
            }
        }
    }
}
