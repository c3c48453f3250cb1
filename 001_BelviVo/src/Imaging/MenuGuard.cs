/*
 * Builds and applies product editions. MenuGuard keeps a static list of feature-access objects,
 * pushes an edition to each of them, maps database types to license features and removes menu
 * items that the current edition does not enable. ModuleCatalog turns a license into an edition by
 * creating candidate edition types in a fixed order and taking the first one whose article number
 * matches. PremiumEdition reports every feature as present, and LimitedEdition and CustomEdition
 * derive from it; LimitedEdition hides a fixed set of features.
 */
using static LanraVia.Db.EnumsConsts;
using BelviVo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Eto.Forms;
using System;


namespace Imaging
{
    public class MenuGuard
	{
		static List< IFeatureAccess > savedAccessors = new List< IFeatureAccess >();

		/// <summary>
		/// Adds the accessor once; Contains uses Equals, so a duplicate is ignored. An argument
		/// that is not an IFeatureAccess throws on the cast.
		/// </summary>
		public static void Register(object a)
		{
			if (savedAccessors.Contains((IFeatureAccess)a)) return;
			savedAccessors.Add((IFeatureAccess)a);
		}

		/// <summary>
		/// Passes the same edition to every registered accessor, in registration order.
		/// </summary>
		public static void ApplyEdition(object a)
		{
			foreach (var saveAccessor in savedAccessors) {
				saveAccessor.SetAllowed((IProductEdition)a);
			}
		}

		/// <summary>
		/// Only the drawings and project database types map to a feature; every other type maps to
		/// None.
		/// </summary>
		public static LicenseFeature ToFeature(eDatatypes a)
		{
			if (a == eDatatypes.eDrawingsDb) return LicenseFeature.Drawings;
			if (a == eDatatypes.eProjectDb) return LicenseFeature.Projects;
			return LicenseFeature.None;
		}

		/// <summary>
		/// Asks the current version's HasFeature with the mapped feature. Under LimitedEdition,
		/// eProjectDb maps to Projects, which is in its hidden list, so the result is false.
		/// </summary>
		public static bool IsDatabaseAllowed(eDatatypes a)
		{
			var eDataBaseType = ToFeature(a);
			return QvxApp.ActualVersion.HasFeature(eDataBaseType);
		}

		/// <summary>
		/// Returns at once when the OEM config asks for disallowed controls to stay visible. Any
		/// exception ends the pass silently, and removals already made stay.
		/// </summary>
		public static void FilterMenuItems(object a)
		{
			if (QvxApp.OemConfig.ShowControlsNotAllowed) return;
			try {
				var items = (Collection< MenuItem >)a;
				// Walks backwards so that RemoveAt never shifts an index that is still to be
				// visited. With 3 items, removing index 2 and then index 1 leaves index 0 valid.
				for (int i = items.Count - 1; i >= 0; i--) {
					bool flag = true;
					var accessor = items[i].Command as IFeatureAccess;
					if (accessor != null) {
						flag = QvxApp.ActualVersion.IsFeatureEnabled(accessor.Allowed);
					} else if (items[i] is ButtonMenuItem) {
						flag = !items[i].Text.StartsWith(StringTable.Lookup(11416));
					}

					if (!flag) {
						items.RemoveAt(i);
					}
				}
			} catch (Exception) {
			}
		}
	}

	public class ModuleCatalog
	{
		public delegate void EditionChangedHandler(IProductEdition version);

        public static List< IProductEdition > GetAllEditions()
		{
			return QvxApp.OemConfig.AllQvxVersions;
		}

		public static IProductEdition FromLicense(object a)
		{
			// A null license yields the OEM config's None edition.
			if (a == null) return (IProductEdition)QvxApp.OemConfig.None;

			foreach (var editionType in new List< Type >(new []
			{
				ResolveEditionType(33554958),
				ResolveEditionType(33554961),
				ResolveEditionType(33554965),
				ResolveEditionType(33554962),
				ResolveEditionType(33554963),
				ResolveEditionType(33554964),
				ResolveEditionType(33554960)
			}))
			{
				// Creates a new instance for each candidate, and the first match wins, so the
				// order of the array decides ties.
				var edition = Activator.CreateInstance(editionType) as IProductEdition;
				if (!ModuleLicenseChecker.MatchesArticleNo(edition.QvArticleNo, ((ModuleLicense)a).QvArticleNo)) {
					continue;
				}

				edition.SetLicense((ModuleLicense)a);
				return edition;
			}

			return (IProductEdition)QvxApp.OemConfig.None;
		}

		static Type ResolveEditionType(int token)
		{
			return typeof(ModuleCatalog).Module.ResolveType(token);
		}

        /// <summary>
        /// Returns false if either side is null, even when both are. For editions, ToString
        /// includes the expiry text, so the same name with a different expiry is unequal.
        /// </summary>
        public static bool AreEqual(object a, object b)
        {
            if (a == null) return false;
            if (b == null) return false;

            return a.ToString() == b.ToString();
        }
	}

    public class LimitedEdition : PremiumEdition
	{
		readonly string SERIAL;
		readonly List< string > dhiddenMenus;
		readonly List< LicenseFeature > dhiddenDbs;

		public override string Name
		{
			get
			{
				return StringTable.Lookup(15016);
			}
		}

		public override string QvArticleNo
		{
			get
			{
				return SERIAL;
			}
		}

		List< string > HiddenMenus()
		{
			return dhiddenMenus;
		}

		/// <summary>
		/// The hidden-menu list is empty, so this always returns true.
		/// </summary>
		public override bool HasFeature(string a)
		{
			return !HiddenMenus().Contains(a);
		}

		List< LicenseFeature > HiddenDbs()
		{
			return dhiddenDbs;
		}

		public override bool HasFeature(LicenseFeature a)
		{
			return !HiddenDbs().Contains(a);
		}

		/// <summary>
		/// Always true, so FilterMenuItems keeps every command item under this edition.
		/// IsDatabaseAllowed uses HasFeature instead.
		/// </summary>
		public override bool IsFeatureEnabled(LicenseFeature a)
		{
			return true;
		}

		public override string ToString()
		{
			// With no license, the format argument is null and is formatted as empty text.
			return Name + string.Format(StringTable.Lookup(15066), GetLicense()?.GetExpiryText());
		}

		public LimitedEdition()
		{
			SERIAL = StringTable.Lookup(14652);
			dhiddenMenus = new List< string >();
			// Fourteen features are reported as absent by HasFeature(LicenseFeature).
			dhiddenDbs = new List< LicenseFeature >(new []
			{
				LicenseFeature.WeatherYRNO,
				LicenseFeature.OfflineElevations,
				LicenseFeature.Projects,
				LicenseFeature.PoisAlongRoute,
				LicenseFeature.TravelExpenses,
				LicenseFeature.QvPhoto,
				LicenseFeature.RouteOptimization,
				LicenseFeature.Max99,
				LicenseFeature.Trip,
				LicenseFeature.ExtentedTrackEditing,
				LicenseFeature.EditDefaultStyle,
				LicenseFeature.NetDrop,
				LicenseFeature.Petrolprices,
				LicenseFeature.CloudSync
			});
		}
	}

	public class CustomEdition : PremiumEdition
	{
		readonly string SName;
		readonly string SERIAL;

		public override string Name
		{
			get
			{
				return SName;
			}
		}

		public override string QvArticleNo
		{
			get
			{
				return SERIAL;
			}
		}

		public override string ToString()
		{
			return Name + string.Format(StringTable.Lookup(15066), GetLicense()?.GetExpiryText());
		}

		/// <summary>
		/// Only the name and article number differ from PremiumEdition; both HasFeature overloads
		/// are inherited and return true.
		/// </summary>
		public CustomEdition()
		{
			SName = StringTable.Lookup(15082);
			SERIAL = StringTable.Lookup(13948);
		}
	}

	public class PremiumEdition : StandardEdition
	{
        /// <summary>
        /// Android gets its own article number, and every other platform gets the default one.
        /// </summary>
        public static string GetDefaultArticleNo()
        {
            if (LanraVia.PlatformDependant.IsAndroid) {
                return StringTable.Lookup(15168);
            }

            return StringTable.Lookup(15152);
        }

        public override int MaxCountDbs
		{
			get
			{
				return 99;
			}
		}

		public override int GetMinCountDbs()
		{
			return 9;
		}

		public override int GetMaxCountDbs()
		{
			return 9;
		}

		public override string Name
		{
			get
			{
				return StringTable.Lookup(15184);
			}
		}

		public override string QvArticleNo
		{
			get
			{
				return GetDefaultArticleNo();
			}
		}

		public override bool HasFeature(string a)
		{
			return true;
		}

		public override bool HasFeature(LicenseFeature a)
		{
			return true;
		}

		public override string ToString()
		{
			return Name + string.Format(StringTable.Lookup(15066), GetLicense()?.GetExpiryText());
		}
	}
}
