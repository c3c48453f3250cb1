using LanraVia.Db;
using System.Threading.Tasks;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// What the app hands to NetDrop: its settings, its controls and the import of a received
    /// package.
    /// </summary>
    public interface IWorkerPlatform
    {
        DropSettings SettingsInstance { get; set; }
        object SettingsControl();
        object CreateSendParameterControl(string type);
        string GetDestinationInfo(EnumsConsts.eDatatypes datatype);
        Task<string> DoImport(DropPackage package);
    }
}
