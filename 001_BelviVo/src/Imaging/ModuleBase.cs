/*
 * Relabels the base edition and overrides both HasFeature checks to return true, which lifts its
 * five feature restrictions.
 */
namespace Imaging
{
    public class ModuleBase : LicenseHolder {
        public override string Name => StringResources.Lookup(15778);

        public override string QvArticleNo => StringResources.Lookup(14428);

        public override bool HasFeature(string countryCode2L) => true;

        public override bool HasFeature(LicenseFeature feature) => true;

        public ModuleBase()
        {
        }
    }
}
