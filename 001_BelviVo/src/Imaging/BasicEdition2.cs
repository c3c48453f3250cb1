/*
 * Describes a basic product edition that grants only the Basic feature and no country, while still
 * reporting every feature as enabled and unlimited database counts. A license object is created in
 * the constructor and can be replaced through SetLicense.
 */
using System.Collections.Generic;

namespace Imaging
{
    public class BasicEdition2 : IProductEdition {

        private readonly string articleno;
        private ModuleLicense component;
        private readonly List<string> raw_restrictedCountries;
        private readonly List<LicenseFeature> raw_restrictedFeatures;

        public string Name => StringResources.Lookup(15732);

        public string QvArticleNo => articleno;

        public string GetEditionCode()
        {
            return StringResources.Lookup(15450);
        }

        public ModuleLicense GetLicense()
        {
            return component;
        }

        public void SetLicense(ModuleLicense license)
        {
            component = license;
        }

        private List<string> RestrictedCountries => raw_restrictedCountries;

        /// <summary>
        /// Returns false for any country code, including null.
        /// </summary>
        public virtual bool HasFeature(string countryCode2L)
        {
            return false;
        }

        private List<LicenseFeature> RestrictedFeatures => raw_restrictedFeatures;

        /// <summary>
        /// Only LicenseFeature.Basic yields true; any other feature, for example Navi, yields
        /// false.
        /// </summary>
        public bool HasFeature(LicenseFeature feature)
        {
            return feature == LicenseFeature.Basic;
        }

        /// <summary>
        /// Answers true even for features that HasFeature rejects, so the two checks can disagree.
        /// </summary>
        public bool IsFeatureEnabled(LicenseFeature feature) => true;

        public override string ToString() => Name;

        public int MaxCountDbs => int.MaxValue;

        public int GetMinCountDbs() => int.MaxValue;

        public int GetMaxCountDbs() => int.MaxValue;

        /// <summary>
        /// Starts with a fresh ModuleLicense, so GetLicense returns non-null unless SetLicense is
        /// given null.
        /// </summary>
        public BasicEdition2()
        {
            component = new ModuleLicense();
            raw_restrictedCountries = new List<string>();
            raw_restrictedFeatures = new List<LicenseFeature>();
        }
    }
}
