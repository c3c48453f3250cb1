/*
 * Keeps LicenseHolder's five feature restrictions but changes the labels and makes ToString append
 * the license expiry text, tolerating a null license.
 */
namespace Imaging
{
    public class VersionEntry : LicenseHolder {
        public override string Name => StringResources.Lookup(15932);

        public override string QvArticleNo => StringResources.Lookup(13838);

        public override string ToString()
        {
            return Name + string.Format(StringResources.Lookup(15066), GetLicense()?.GetExpiryText());
        }
    }
}
