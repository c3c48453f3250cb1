// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace BelviVo.Properties
{
    internal static class Resources
    {
        internal static string AddCurrentSelectionToImageCommand => nameof(AddCurrentSelectionToImageCommand);
        internal static string AddSelectedImageToCurrentSelectionCommand => nameof(AddSelectedImageToCurrentSelectionCommand);
        internal static string BackupDatabaseCommand => nameof(BackupDatabaseCommand);
        internal static string Buffers_Show_now => nameof(Buffers_Show_now);
        internal static string DisableSync => nameof(DisableSync);
        internal static string EditSelectionCommand => nameof(EditSelectionCommand);
        internal static string ExportMapToPNG => nameof(ExportMapToPNG);
        internal static string ExportSelectionToFile => nameof(ExportSelectionToFile);
        internal static string InsertFileIntoMapCommand => nameof(InsertFileIntoMapCommand);
        internal static string Mainform_undo_ => nameof(Mainform_undo_);
        internal static string ModifyDbCommand => nameof(ModifyDbCommand);
        internal static string SettingSync => nameof(SettingSync);
        internal static string ShowMapCommand => nameof(ShowMapCommand);
        internal static string ShowSelectionInMap => nameof(ShowSelectionInMap);
        internal static string ZoomMenu_ZoomToExtents => nameof(ZoomMenu_ZoomToExtents);
    }
}
