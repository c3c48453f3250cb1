/*
 * Trial-labelled version entry that, like StandardVersion, returns true for every country and
 * feature and appends the license expiry text in ToString.
 */
namespace Imaging
{
    public class TrialEdition : VersionEntry {
        public override string Name => StringResources.Lookup(15822);

        public override string QvArticleNo => StringResources.Lookup(13916);

        public override string ToString() => Name + string.Format(StringResources.Lookup(15066), GetLicense()?.GetExpiryText());

        public override bool HasFeature(string countryCode2L) => true;

        public override bool HasFeature(LicenseFeature feature) => true;
    }
}
