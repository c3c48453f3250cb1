namespace Imaging;
/// <summary>
/// Describes a Qv appearance
/// </summary>
public interface IProductEdition
{
    /// <summary>
    /// Our local name of this set of capabilities
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Akademmische Artikelnummer
    /// </summary>
    string QvArticleNo { get; }

    /// <summary>
    /// A license can be read and replaced on an edition after construction.
    /// </summary>
    ModuleLicense GetLicense();

    void SetLicense(ModuleLicense license);

    string GetEditionCode();

    /// <summary>
    /// A string overload sits beside the LicenseFeature overload.
    /// </summary>
    bool HasFeature(string feature);

    /// <summary>
    /// Returns whether or not a feature is contained by the set 
    /// </summary>
    /// <param name="qvFeature">Feature in question</param>
    bool HasFeature(LicenseFeature qvFeature);

    /// <summary>
    /// Returns whether or not all the features specified in the list are
    /// contained by the set
    /// </summary>
    /// <param name="allFeatures">Features in question</param>
    bool IsFeatureEnabled(LicenseFeature allFeatures);

    /// <summary>
    /// The edition's database limits, exposed both as a property and through minimum and maximum
    /// getters.
    /// </summary>
    int MaxCountDbs { get; }

    int GetMinCountDbs();

    int GetMaxCountDbs();
}
