namespace Imaging;
/// <summary>
/// This is the interface over which we have to talk
/// It will be implemented by a class in MapWindows, who knows which one
/// This is why we do not reference MapWindows here
/// </summary>

public interface IFeatureAccess
{
    /// <summary>
    /// Which features may be used at the moment
    /// </summary>
    LicenseFeature Allowed { get; set; }

    /// <summary>
    /// Which features may be used in the beginning
    /// </summary>
    LicenseFeature AllowedInitially { set; }

    /// <summary>
    /// Which features may be used
    /// </summary>
    void SetAllowed(IProductEdition qvPrg);
}
