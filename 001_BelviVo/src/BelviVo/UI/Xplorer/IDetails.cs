using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// A page of the details panel: it shows the selection, saves its edits and adds its own
    /// commands to the panel's toolbar.
    /// </summary>
    public interface IDetails
    {
        List<Command> ToolbarCommands { get; }

        void Refresh();

        /// <summary>Saves the page's edits and adds to whatsChanging what they changed.</summary>
        void SaveChanges(ref WhatsChanging whatsChanging);
    }
}
