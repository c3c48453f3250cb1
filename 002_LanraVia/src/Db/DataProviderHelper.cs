namespace LanraVia.Db
{
    /// <summary>
    /// Extension methods that turn a provider's Capabilities flags into yes/no answers for upload
    /// and download.
    /// </summary>
    public static class DataProviderHelper
    {
        /// <summary>Determines whether this instance [can upload] the specified device.</summary>
        /// <param name="device">The device.</param>
        /// <param name="selection">The selection.</param>
        /// <returns><c>true</c> if this instance can upload; otherwise, <c>false</c>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanUpload(this IExternalDataProvider device, Selection selection)
        {
            // A null device yields false, but a null selection is not checked and throws on the
            // Datatype access below.
            if (device == null) return false;

            //If plugin is Cloud based check connection state
            if (device is Live.Cloud.ICloudServices cloudDevice && cloudDevice.Status != Live.Cloud.ConnectionStatus.Connected)
                return false;

            // Each data type is accepted only with its own upload flag. Any other Datatype value,
            // such as Poi or RouteWP, yields false even when every upload flag is set.
            return ((selection.Datatype == EnumsConsts.eDatatypes.Waypoint && device.Capabilities.HasFlag(Capabilities.UploadWP)) ||
                    (selection.Datatype == EnumsConsts.eDatatypes.Route && device.Capabilities.HasFlag(Capabilities.UploadRoutes)) ||
                    (selection.Datatype == EnumsConsts.eDatatypes.Track && device.Capabilities.HasFlag(Capabilities.UploadTracks)) ||
                    (selection.Datatype == EnumsConsts.eDatatypes.Map && device.Capabilities.HasFlag(Capabilities.UploadMaps)) ||
                    (selection.Datatype == EnumsConsts.eDatatypes.Database && device.Capabilities.HasFlag(Capabilities.UploadDatabases))
                    );
        }

        /// <summary>Determines whether this instance [can upload] the specified device.</summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if this instance can upload the specified device; otherwise, <c>false</c>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanUpload(this IExternalDataProvider device)
        {
            // True if any one upload flag is set. Unlike the overload taking a selection, this one
            // does not check a null device or the cloud connection state.
            return (device.Capabilities.HasFlag(Capabilities.UploadWP) ||
                    device.Capabilities.HasFlag(Capabilities.UploadRoutes) ||
                    device.Capabilities.HasFlag(Capabilities.UploadTracks) ||
                    device.Capabilities.HasFlag(Capabilities.UploadMaps) ||
                    device.Capabilities.HasFlag(Capabilities.UploadDatabases)
                    );
        }

        /// <summary>Determines whether this instance [can download] the specified device.</summary>
        /// <param name="device">The device.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanDownload(this IExternalDataProvider device)
        {
            // True if any one download flag is set, including Tcx, Fit and Photos, which have no
            // upload counterpart. No null or connection check is made.
            return (device.Capabilities.HasFlag(Capabilities.DownloadWP) ||
                    device.Capabilities.HasFlag(Capabilities.DownloadRoutes) ||
                    device.Capabilities.HasFlag(Capabilities.DownloadTracks) ||
                    device.Capabilities.HasFlag(Capabilities.DownloadTcx) ||
                    device.Capabilities.HasFlag(Capabilities.DownloadFit) ||
                    device.Capabilities.HasFlag(Capabilities.DownloadPhotos) ||
                    device.Capabilities.HasFlag(Capabilities.DownloadDatabases)
                    );
        }
    }
}
