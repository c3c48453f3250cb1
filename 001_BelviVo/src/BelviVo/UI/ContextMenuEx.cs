/*
 * Shows the menu only when it has items, filtering them first and skipping the popup if filtering
 * leaves none.
 */
using System.Windows;
using BelviVo.Gps;


namespace BelviVo.UI
{
    public partial class ContextMenuEx : Eto.Forms.ContextMenu
    {
        public void ShowMenu(Eto.Forms.Control relativeTo)
        {
            if (Items.Count == 0) return;

            Imaging.MenuGuard.FilterMenuItems(Items);
            // Checked again because the filter can empty the list.
            if (Items.Count == 0) return;

            Show(relativeTo);
        }

        public void ShowMenuWithoutAnchor()
        {
            ShowMenu(null);
        }
    }
}
