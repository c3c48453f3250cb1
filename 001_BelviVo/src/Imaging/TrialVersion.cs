/*
 * Describes a trial edition that does not derive from LicenseHolder but follows its pattern: a
 * feature or country is allowed unless it appears in a restriction list. Here 23 features are
 * restricted, a superset of the five that LicenseHolder blocks, while no country is restricted.
 * The license starts null, and ToString appends its expiry text when one is set.
 */
using System;
using System.Collections.Generic;

namespace Imaging
{
    public class TrialVersion : IProductEdition {
        private ModuleLicense component;
        private readonly List<string> raw_restrictedCountries;
        private readonly List<LicenseFeature> raw_restrictedFeatures;
        public string Name => StringResources.Lookup(15896);

        public string QvArticleNo => StringResources.Lookup(13822);

        public string GetEditionCode() => StringResources.Lookup(15450);

        public ModuleLicense GetLicense() => component;

        public void SetLicense(ModuleLicense license)
        {
            component = license;
        }

        private List<string> raw_restrictedCountriesList => raw_restrictedCountries;

        public bool HasFeature(string countryCode2L) => !raw_restrictedCountriesList.Contains(countryCode2L);

        private List<LicenseFeature> raw_restrictedFeaturesList => raw_restrictedFeatures;

        /// <summary>
        /// Example: Navi is listed, so Contains is true and the result is false; Basic is not
        /// listed, so it yields true.
        /// </summary>
        public bool HasFeature(LicenseFeature feature) => !raw_restrictedFeaturesList.Contains(feature);

        /// <summary>
        /// Returns true for every feature, including those that HasFeature rejects.
        /// </summary>
        public bool IsFeatureEnabled(LicenseFeature feature) => true;

        /// <summary>
        /// With no license the null-conditional passes null, which string.Format renders as an
        /// empty string.
        /// </summary>
        public override string ToString() => Name + string.Format(StringResources.Lookup(15066), GetLicense()?.GetExpiryText());

        public int MaxCountDbs => int.MaxValue;

        public int GetMinCountDbs() => int.MaxValue;

        public int GetMaxCountDbs() => int.MaxValue;


        /// <summary>
        /// The country list stays empty, so HasFeature(string) is true for any code.
        /// </summary>
        public TrialVersion()
        {
            raw_restrictedCountries = new List<string>();
            raw_restrictedFeatures = new List<LicenseFeature>()
      {
        LicenseFeature.ImportOther,
        LicenseFeature.MapExport,
        LicenseFeature.OnlinePoiLayer,
        LicenseFeature.PlanningTrsWps,
        LicenseFeature.DownloadTours,
        LicenseFeature.DownloadMaps,
        LicenseFeature.GpsOnline,
        LicenseFeature.Navi,
        LicenseFeature.Live,
        LicenseFeature.Connections,
        LicenseFeature.Projects,
        LicenseFeature.MultiMapwindows,
        LicenseFeature.NetDrop,
        LicenseFeature.CalibrateMaps,
        LicenseFeature.QmvrCompiler,
        LicenseFeature.Multitracking,
        LicenseFeature.Roadbookeditor,
        LicenseFeature.ShapeFormat,
        LicenseFeature.Drawings,
        LicenseFeature.RouteOptimization,
        LicenseFeature.Traffic,
        LicenseFeature.DemShader,
        LicenseFeature.QvPhoto
      };
        }
    }
}
