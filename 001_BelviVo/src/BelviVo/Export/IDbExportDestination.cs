using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export;

public interface IDbExportDestination
{
    /// <summary>
    ///     The FileDialogPurpose is used to show a specific file dialog if the destination expects a file to save in or to
    ///     read from. In this case the FileDialog filters are filled with purpose specific values.
    /// </summary>
    FileDialogPurpose FileDialogPurpose {get;}
    /// <summary>
    /// Export takes the selection to write. Because moreparameter is typed as object, each
    /// destination decides what it accepts there.
    /// </summary>
    Task Export(Selection selection, object moreparameter);

    Control CreateContent();

}
