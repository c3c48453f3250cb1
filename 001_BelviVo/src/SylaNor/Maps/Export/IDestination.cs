using System.Threading.Tasks;
using Eto.Forms;

namespace SylaNor.Maps.Export;

public interface IDestination
{
    /// <summary>
    /// The map control is passed in along with the export parameters.
    /// </summary>
    Task PrepareExport(MapExportParameter p0, IMapControlQvx1 p1);
    /// <summary>
    /// This follows the Try pattern: the out value is meaningful only when true is returned.
    /// </summary>
    bool TryGetDefaultName(out string p0);
    Task Export(IMapControlQvx1 mapcontrol);
    Control ParameterControl { get; }
    bool TryGetOutputPath(IMapControlQvx1 p0, out string p1);

    /// <summary>
    ///     This can be used to trigger a recalculation of the controls. The parameters are already transfered to the option
    ///     cache and can be prepared.
    /// </summary>
    System.Action ParameterChangedAction { get; set; }

}
