/*
 * Version entry that allows every country and feature. Its ToString appends the license expiry
 * text through a looked-up format string, and a null license passes null, which string.Format
 * renders as empty.
 */
namespace Imaging
{
    public class StandardVersion : VersionEntry {
        public override string Name => StringResources.Lookup(15778);

        public override string QvArticleNo => StringResources.Lookup(13854);

        public override bool HasFeature(string countryCode2L) => true;

        public override bool HasFeature(LicenseFeature feature) => true;

        public override string ToString() => Name + string.Format(StringResources.Lookup(15066), GetLicense()?.GetExpiryText());
    }
}
