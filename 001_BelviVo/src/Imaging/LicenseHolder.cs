/*
 * Provides the base product edition: every country is allowed, and every feature except five
 * listed in the constructor. Name, article number and both HasFeature checks are virtual, so
 * derived editions can relabel or widen access. The license stays null until SetLicense is called.
 */
using System;
using System.Collections.Generic;

namespace Imaging
{
    public class LicenseHolder : IProductEdition {
        private ModuleLicense component;
        private readonly List<string> raw_restrictedCountries;
        private readonly List<LicenseFeature> raw_restrictedFeatures;

        public virtual string QvArticleNo => StringResources.Lookup(14316);

        /// <summary>
        /// Returns false only for features in the restricted list: Drawings gives false, Basic
        /// gives true.
        /// </summary>
        public virtual bool HasFeature(LicenseFeature feature) => !raw_restrictedFeaturesList.Contains(feature);

        public virtual string Name => StringResources.Lookup(15932);

        public bool IsFeatureEnabled(LicenseFeature feature) => true;
        public string GetEditionCode() => StringResources.Lookup(15450);

        public ModuleLicense GetLicense() => component;

        public void SetLicense(ModuleLicense component)
        {
            this.component = component;
        }

        private List<string> raw_restrictedCountriesList => raw_restrictedCountries;

        /// <summary>
        /// The country list starts empty and nothing here adds to it, so any code, including null,
        /// yields true.
        /// </summary>
        public virtual bool HasFeature(string countryCode2L) => !raw_restrictedCountriesList.Contains(countryCode2L);

        private List<LicenseFeature> raw_restrictedFeaturesList => raw_restrictedFeatures;

        public override string ToString()
        {
            return Name;
        }

        public int MaxCountDbs => int.MaxValue;

        public int GetMinCountDbs() => int.MaxValue;

        public int GetMaxCountDbs() => int.MaxValue;

        /// <summary>
        /// The license field is left null here, so callers of GetLicense must handle null.
        /// </summary>
        public LicenseHolder()
        {
            raw_restrictedCountries = new List<string>();
            raw_restrictedFeatures = new List<LicenseFeature>()
      {
        LicenseFeature.Multitracking,
        LicenseFeature.Roadbookeditor,
        LicenseFeature.ShapeFormat,
        LicenseFeature.Drawings,
        LicenseFeature.RouteOptimization
      };
        }
    }
}
