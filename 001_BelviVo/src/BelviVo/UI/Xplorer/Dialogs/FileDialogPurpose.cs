namespace BelviVo.UI.Xplorer.Dialogs
{
    /// <summary>
    /// What a file dialog is opened for; the last file chosen is kept per purpose in the settings.
    /// </summary>
    public enum FileDialogPurpose
    {
        Unspecified,
        ExportMapPng,
        ExportMapJpg,
        ExportMapQmv,
        ExportMapQmz,
        ExportGpx,
        ExportItn,
        ExportKml,
        ExportKmz,
        ExportCsv,
        ExportQmp,
        ExportFit,
        ExportPhotos,
        SaveScreenshot,
        SaveScreenshotWiki,
        ImportMap,
        ImportPhotos,
        ImportPbf,
        ImportTrRtWp,
        ImportDbs,
        ImportGpsData,
        ImportIcons,
        ImportWebTilesLocal,
        InstallPackage
    }
}
