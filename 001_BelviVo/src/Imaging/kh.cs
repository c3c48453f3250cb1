/*
 * Defines three product editions that implement IProductEdition, a holder that picks a
 * platform-dependent string, and a trial module that builds a ModuleLicense. Each edition answers
 * feature queries by checking an exclusion list fixed in its constructor: a feature or module
 * counts as available unless it is listed, and IsFeatureEnabled returns true in all three
 * editions. Each constructor body begins with Bootstrapper.Initialize before any field is set.
 * Display strings come from StringTable.Lookup by integer id rather than from literals.
 * TrialModule.CreateTrialActivation fills a license with serial, creation time and usage limits,
 * and CreateTrialModule wraps that license into an activated module.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Imaging
{
	/// <summary>
	/// Holds no state; its constructor only runs the bootstrapper, and its one static method
	/// chooses a string id by platform.
	/// </summary>
	public class InstanceHolder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string PlatformLabel()
		{
			// Android gets id 15258 and every other platform id 15242. The non-Android branch goes
			// through the object-returning LookupString wrapper, so its result needs the cast.
			if (LanraVia.PlatformDependant.IsAndroid)
			{
				return StringTable.Lookup(15258);
			}
			return (string)LookupString(15242);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InstanceHolder()
		{
			EnsureInitialized();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			// Thin wrapper returning object, so callers must cast to string.
			return StringTable.Lookup(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EnsureInitialized()
		{
			Bootstrapper.Initialize();
		}
	}

	/// <summary>
	/// Edition whose three database counts are all 3 and whose name and article number are resolved
	/// once, at construction.
	/// </summary>
	public class StandardEdition : IProductEdition
	{
		/// <summary>
		/// MaxCountDbs reads this field, while GetMaxCountDbs reads dbsLimit. The two are separate
		/// even though this constructor sets both to 3.
		/// </summary>
		private readonly int maxCountDbs;

		private readonly int minCountDbs;

		private readonly int dbsLimit;

		private readonly string name;

		private readonly string articleNo;

		private readonly string editionCode;

		/// <summary>
		/// This is the only field that is not readonly. It stays null until SetLicense is called,
		/// which ToString allows for through its null-conditional call.
		/// </summary>
		private ModuleLicense license;

		/// <summary>
		/// Left empty, so HasFeature(string) returns true for any module name.
		/// </summary>
		private readonly List<string> excludedModules;

		private readonly List<LicenseFeature> excludedFeatures;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DefaultArticleNo()
		{
			// Platform choice as in InstanceHolder.PlatformLabel, but using ids 15290 for Android
			// and 15274 otherwise.
			if (IsAndroidPlatform())
			{
				return StringTable.Lookup(15290);
			}
			return (string)LookupString(15274);
		}

		public virtual int MaxCountDbs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxCountDbs;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetMinCountDbs()
		{
			return minCountDbs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetMaxCountDbs()
		{
			return dbsLimit;
		}

		public virtual string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return name;
			}
		}

		public virtual string QvArticleNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return articleNo;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetEditionCode()
		{
			return editionCode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModuleLicense GetLicense()
		{
			return license;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLicense(ModuleLicense value)
		{
			license = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<string> GetExcludedModules()
		{
			return excludedModules;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool HasFeature(string ModuleName)
		{
			// Availability is the negation of membership, so adding a name to excludedModules is
			// the only way to deny a module.
			return !GetExcludedModules().Contains(ModuleName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<LicenseFeature> GetExcludedFeatures()
		{
			return excludedFeatures;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool HasFeature(LicenseFeature cap)
		{
			// For example, CloudSync is listed and gives false, while Traffic is not listed here
			// and gives true.
			return !GetExcludedFeatures().Contains(cap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool IsFeatureEnabled(LicenseFeature moduleCap)
		{
			// Ignores its argument, so in this class the edition gating comes only from
			// HasFeature.
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Appends the expiry text, formatted through template 15066, to Name. With no license
			// the argument is null, which string.Format renders as empty, so the result is Name
			// plus the template with an empty slot.
			return (string)ConcatStrings(Name, FormatString(LookupString(15066), GetLicense()?.GetExpiryText()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StandardEdition()
		{
			// Runs before any field assignment, so the string lookups below happen after
			// bootstrapping.
			Initialize();
			maxCountDbs = 3;
			minCountDbs = 3;
			dbsLimit = 3;
			name = (string)LookupString(15306);
			// Captures the platform-specific article number once; later platform changes do not
			// affect this instance.
			articleNo = (string)GetDefaultArticleNo();
			excludedModules = new List<string>();
			// Fourteen features that this edition denies; everything else passes HasFeature.
			excludedFeatures = new List<LicenseFeature>
			{
				LicenseFeature.WeatherYRNO,
				LicenseFeature.RoadSurface,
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
				LicenseFeature.Petrolprices,
				LicenseFeature.CloudSync
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsAndroidPlatform()
		{
			return LanraVia.PlatformDependant.IsAndroid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			return StringTable.Lookup(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatString(object format, object arg)
		{
			// Casts format to string, so a non-string object here throws InvalidCastException.
			return string.Format((string)format, arg);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second)
		{
			// C# string concatenation treats a null operand as empty, so a null Name still yields
			// the formatted suffix.
			return (string)first + (string)second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			Bootstrapper.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDefaultArticleNo()
		{
			return DefaultArticleNo();
		}
	}

	/// <summary>
	/// Edition with a much larger exclusion list and a database count of 1 from the two getter
	/// methods.
	/// </summary>
	public class ProEdition : IProductEdition
	{
		/// <summary>
		/// Neither articleNo nor editionCode is assigned in this class, so both keep their default
		/// of null.
		/// </summary>
		private readonly string articleNo;

		private readonly string editionCode;

		private ModuleLicense license;

		/// <summary>
		/// Never assigned, so MaxCountDbs reads 0 while GetMinCountDbs and GetMaxCountDbs read 1.
		/// </summary>
		private readonly int maxCountDbs;

		private readonly int minCountDbs;

		private readonly int dbsLimit;

		private readonly List<string> excludedModules;

		private readonly List<LicenseFeature> excludedFeatures;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Looked up on every access rather than stored, unlike StandardEdition's name
				// field.
				return (string)LookupString(15362);
			}
		}

		public string QvArticleNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return articleNo;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetEditionCode()
		{
			return editionCode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModuleLicense GetLicense()
		{
			return license;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLicense(ModuleLicense value)
		{
			license = value;
		}

		public int MaxCountDbs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxCountDbs;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetMinCountDbs()
		{
			return minCountDbs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetMaxCountDbs()
		{
			return dbsLimit;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<string> GetExcludedModules()
		{
			return excludedModules;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasFeature(string ModuleName)
		{
			return !GetExcludedModules().Contains(ModuleName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<LicenseFeature> GetExcludedFeatures()
		{
			return excludedFeatures;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasFeature(LicenseFeature cap)
		{
			return !GetExcludedFeatures().Contains(cap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsFeatureEnabled(LicenseFeature moduleCap)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Returns only the name, with no license or expiry text, unlike
			// StandardEdition.ToString.
			return Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProEdition()
		{
			Initialize();
			// Only minCountDbs and dbsLimit are set here; maxCountDbs keeps its default.
			minCountDbs = 1;
			dbsLimit = 1;
			excludedModules = new List<string>();
			// Lists both Max99 and Max3, so HasFeature is false for each of them, as it is for
			// every other feature listed.
			excludedFeatures = new List<LicenseFeature>
			{
				LicenseFeature.PlanningRts,
				LicenseFeature.Tracknavigation,
				LicenseFeature.RoutingOptionsFull,
				LicenseFeature.RouteOptimization,
				LicenseFeature.Traffic,
				LicenseFeature.OfflineMaps,
				LicenseFeature.OfflineRouting,
				LicenseFeature.ShareData,
				LicenseFeature.ShareLocation,
				LicenseFeature.Weather,
				LicenseFeature.WeatherYRNO,
				LicenseFeature.PM,
				LicenseFeature.RoundTrips,
				LicenseFeature.RouteOptionCurvy,
				LicenseFeature.RoadSurface,
				LicenseFeature.AlternativeRoutes,
				LicenseFeature.Tracklogs,
				LicenseFeature.Max99,
				LicenseFeature.Max3,
				LicenseFeature.ImportGpx,
				LicenseFeature.ImportOther,
				LicenseFeature.ExportGpx,
				LicenseFeature.ExportOther,
				LicenseFeature.SearchFull,
				LicenseFeature.Projects,
				LicenseFeature.QvPhoto,
				LicenseFeature.Trip,
				LicenseFeature.ExtentedTrackEditing,
				LicenseFeature.EditDefaultStyle,
				LicenseFeature.GoogleMaps,
				LicenseFeature.TravelExpenses,
				LicenseFeature.PoisAlongRoute,
				LicenseFeature.OfflineElevations,
				LicenseFeature.Petrolprices,
				LicenseFeature.CloudSync
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			return StringTable.Lookup(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			Bootstrapper.Initialize();
		}
	}

	/// <summary>
	/// Edition with no database cap. Its name and edition code are looked up per call, and it keeps
	/// no count fields.
	/// </summary>
	public class BasicEdition : IProductEdition
	{
		private readonly string articleNo;

		private ModuleLicense license;

		private readonly List<string> excludedModules;

		private readonly List<LicenseFeature> excludedFeatures;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)LookupString(15412);
			}
		}

		public string QvArticleNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return articleNo;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetEditionCode()
		{
			// Unlike the other two editions, this value is derived from id 15450 on each call
			// rather than stored.
			return (string)LookupString(15450);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModuleLicense GetLicense()
		{
			return license;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLicense(ModuleLicense value)
		{
			license = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<string> GetExcludedModules()
		{
			return excludedModules;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasFeature(string ModuleName)
		{
			return !GetExcludedModules().Contains(ModuleName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<LicenseFeature> GetExcludedFeatures()
		{
			return excludedFeatures;
		}

		public int MaxCountDbs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// int.MaxValue stands for no limit. All three count members return it, so any
				// comparison against a database count passes.
				return int.MaxValue;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetMinCountDbs()
		{
			return int.MaxValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetMaxCountDbs()
		{
			return int.MaxValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasFeature(LicenseFeature cap)
		{
			return !GetExcludedFeatures().Contains(cap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsFeatureEnabled(LicenseFeature moduleCap)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BasicEdition()
		{
			Initialize();
			excludedModules = new List<string>();
			// Thirty-four features that this edition denies, including Routing, Search and Print;
			// HasFeature is true for any feature not in this list.
			excludedFeatures = new List<LicenseFeature>
			{
				LicenseFeature.ExportOther,
				LicenseFeature.OnlinePoiLayer,
				LicenseFeature.WriteableDbs,
				LicenseFeature.EditInMap,
				LicenseFeature.EditInMap2,
				LicenseFeature.PM,
				LicenseFeature.Search,
				LicenseFeature.Print,
				LicenseFeature.PlanningRts,
				LicenseFeature.Routing,
				LicenseFeature.GpsSendReceive,
				LicenseFeature.ImportGpx,
				LicenseFeature.ImportOther,
				LicenseFeature.MapExport,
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			return StringTable.Lookup(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			Bootstrapper.Initialize();
		}
	}

	/// <summary>
	/// Trial module built from a fixed one-use license; every string it shows comes from the string
	/// table.
	/// </summary>
	public class TrialModule : ModuleBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ModuleLicense CreateTrialActivation(int serialNo, DateTime created)
		{
			// The article number uses id 13948, the same id returned by the QvArticleNo override,
			// so license and module agree.
			ModuleLicense license = new ModuleLicense
			{
				QvArticleNo = StringTable.Lookup(13948)
			};
			// The serial is prefix 15492, then the decimal serial number, then suffix 15520;
			// serialNo 123 gives prefix + "123" + suffix.
			SetSerial(license, ConcatThreeStrings(LookupString(15492), serialNo.ToString(), LookupString(15520)));
			SetCreated(license, created);
			// Permits one use over 25 days.
			SetMaxUsage(license, 1);
			SetUsageDays(license, 25);
			// Throws when created plus 26 days is already before now. A license created 30 days
			// ago throws, and one created 10 days ago passes.
			if (created.AddDays((double)(GetUsageDays(license) + 1)) < DateTime.Now)
			{
				throw new Exception(StringTable.Lookup(15528));
			}
			return license;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TrialModule CreateTrialModule()
		{
			// Passes DateTime.Today, so the expiry check in CreateTrialActivation cannot throw
			// here: today plus 26 days is always later than now.
			ModuleLicense license = CreateTrialActivation(123, DateTime.Today);
			// The activation status is set to Activated and an activation dated today is attached
			// before the license goes onto the module.
			license.ActivationStatus = QvxUserShared.User.ModuleActivationStatus.Activated;
			SetActivation(license, new ModuleActivation
			{
				Created = DateTime.Today
			});
			TrialModule module = new TrialModule();
			// The helper casts the module to LicenseHolder, so ModuleBase must derive from it or
			// this throws InvalidCastException.
			AttachActivation(module, license);
			return module;
		}

		public override string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)LookupString(15684);
			}
		}

		public override string QvArticleNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Same id as the article number set in CreateTrialActivation.
				return StringTable.Lookup(13948);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Unlike StandardEdition, there is no null check: GetSerialKey dereferences the
			// license. A license must therefore be attached, as CreateTrialModule does, before
			// calling this.
			return (string)ConcatStrings(GetName(this), string.Format((string)LookupString(15066), GetSerialKey(GetLicense())));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TrialModule()
		{
			// Runs after the ModuleBase constructor has completed.
			Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int a)
		{
			return StringTable.Lookup(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatThreeStrings(object first, object second, object third)
		{
			// Each operand is cast to string first, so a non-string argument throws rather than
			// being formatted.
			return (string)first + (string)second + (string)third;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSerial(object license, object value)
		{
			((ModuleLicense)license).Serial = (string)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCreated(object license, DateTime value)
		{
			((ModuleLicense)license).Created = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMaxUsage(object license, int value)
		{
			((ModuleLicense)license).MaxUsage = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUsageDays(object license, int value)
		{
			((ModuleLicense)license).UsageDays = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetUsageDays(object license)
		{
			return ((ModuleLicense)license).UsageDays;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetActivation(object license, object value)
		{
			((ModuleLicense)license).Activation = (ModuleActivation)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AttachActivation(object holder, object license)
		{
			((LicenseHolder)holder).SetLicense((ModuleLicense)license);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetName(object holder)
		{
			return ((LicenseHolder)holder).Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSerialKey(object license)
		{
			// Returns the license's expiry text; ToString places this result in the format
			// template.
			return ((ModuleLicense)license).GetExpiryText();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second)
		{
			return (string)first + (string)second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			Bootstrapper.Initialize();
		}
	}
}
