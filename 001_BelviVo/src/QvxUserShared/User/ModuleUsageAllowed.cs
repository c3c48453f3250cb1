namespace QvxUserShared.User
{
    /// <summary>
    /// Whether a module may be used, and if not, why.
    /// </summary>
    public enum ModuleUsageAllowed
    {
        Yes,
        NoQvxLicense,
        NoLicenseFound,
        NoLicenseForModuleFound,
        ModuleNotActivated,
        ModuleNotReadyToUse,
        ModuleIsExpired,
        DeniedByActualVersion
    }
}
