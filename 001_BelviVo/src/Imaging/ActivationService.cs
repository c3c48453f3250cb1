using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Imaging
{
	internal partial class ActivationService
	{
		internal static Task<int> AuthenticateAsync(object a, int b)
		{
			// The body of this call is the async method it hands on to.
			return AuthenticateAsync((LanraVia.User.Authentification)a, b);
		}

		private static Task<int> InitializeClientAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return CreateNewClient((UserAccount)a);
		}

		private static Task<int> ShutdownClientAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return updateuserdata((UserAccount)a);
		}

		internal static Task<bool> ValidatePersonalDataAsync(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return RegisterCustomerAsync((ClientActivation)a, (LanraVia.User.Authentification)b);
		}

		internal static Task<ClientMachine> RegisterDeviceAsync(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return isCellar((string)b, (TokenPath)a);
		}

		internal static Task<ModuleLicense> LoadModuleAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return LoadModuleAsync((ClientMachine)a);
		}

		private static Task<ClientMachine> FindDeviceAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return FindClientMachine((TokenPath)a);
		}

		private static Task<int> RenameDeviceAsync(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return UploadDevice((TokenPath)a, (string)b);
		}

		private static Task<int> RemoveDeviceAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return RemoveDeviceAsync((ClientMachine)a);
		}

		internal static Task SyncPersonalDataAsync(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return SaveModulesAsync((ClientActivation)a);
		}

		internal static Task<string> GenerateActivationKeyAsync(object a, object b, object c)
		{
			// The body of this call is the async method it hands on to.
			return QplugClick((string)b, (string)a, (ClientActivation)c);
		}

		internal static Task<bool> CanActivateModuleAsync(object a, int b, int c, List<ModuleLicense> d)
		{
			// The body of this call is the async method it hands on to.
			return CanActivateModuleAsync((ModuleLicense)a, b, c, d);
		}

		internal static Task SaveModulesAsync(List<ModuleLicense> a)
		{
			// The body of this call is the async method it hands on to.
			return SyncModuleListAsync(a);
		}

		private static Task ActivateDeviceAsync(object a, int b, int c)
		{
			// The body of this call is the async method it hands on to.
			return UpdateModuleVersion((ModuleLicense)a, b, c);
		}

		private static Task<int> DeactivateAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return InitActivationInDb((ModuleActivation)a);
		}

		internal static Task<List<ModuleLicense>> GetModulesAsync(int a)
		{
			// The body of this call is the async method it hands on to.
			return GetClientSerialsAsync(a);
		}

		/// <summary>
		/// Returns each DeviceId that appears in any activation of any module, once each, in order
		/// of first appearance. For example, modules whose activations have device ids 3, 5 and 3
		/// give [3, 5]. An empty list, or modules with no activations, give an empty list. A null
		/// list, a null module or a null Activations collection throws. List.Contains is a linear
		/// scan, so the cost grows with the square of the number of distinct devices.
		/// </summary>
		internal static List<int> CollectDeviceIds(List<ModuleLicense> a)
		{
			List<int> list = new();
			foreach (ModuleLicense module in a)
			{
                foreach (ModuleActivation activation in module.Activations)
                {
                    // This check is what removes duplicates. Without it, a device with several
                    // activated modules would be listed once per activation.
                    if (!list.Contains(activation.DeviceId))
                    {
                        list.Add(activation.DeviceId);
                    }
                }
			}
			return list;
		}

		public static Task<int> CountActivationsAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return updatemoduleusage((ModuleLicense)a);
		}

		private static Task<ModuleLicense> FindModuleAsync(object a)
		{
			// The body of this call is the async method it hands on to.
			return FindModuleAsync((string)a);
		}

		public static Task<int> ProcessQueueAsync()
		{
			// The body of this call is the async method it hands on to.
			return ProcessQueue();
		}

		public static Task<int> CheckConnectionAsync()
		{
			// The body of this call is the async method it hands on to.
			return CheckConnection();
		}

		internal static Task SendNotificationAsync(int a, bool b)
		{
			// The body of this call is the async method it hands on to.
			return SendAlive(a, b);
		}

		private static Task<TResult> QueryAsync<TResult>(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return QueryAsync<TResult>((string)a, (string)b);
		}

		internal static Task<string> ExecuteQueryAsync(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return PostJsonAsync((string)b, (string)a);
		}

		internal static Task<int> WriteDataAsync(object a, object b)
		{
			// The body of this call is the async method it hands on to.
			return PostQueryAsync((string)a, (string)b);
		}

		public ActivationService()
		{
			// Each instance calls Bootstrapper.Initialize again. It has already run once in the
			// static constructor, so repeated calls must be harmless for this to work.
			InitializeLicensing();
		}

		/// <summary>
		/// The static constructor runs once per AppDomain, before the first use of any static
		/// member. Bootstrapper.Initialize comes first so that it has run before the two
		/// StringTable lookups below.
		/// </summary>
		static ActivationService()
		{
			Bootstrapper.Initialize();
            // Both values are taken from StringTable by numeric id and held as object. They stay
            // fixed for the life of the AppDomain.
            LicenseSource = ResolveResource(16060);
            ActivationSource = ResolveResource(16134);
        }

		internal static AsyncTaskMethodBuilder CreateBuilder()
		{
			return AsyncTaskMethodBuilder.Create();
		}

		internal static bool HasNoInstance()
		{
			// True only while Current is null. Any object assigned to Current counts as an
			// instance, whatever its type.
			return ActivationService.Current == null;
		}

		internal static ActivationService GetInstance()
		{
			// The cast throws InvalidCastException if Current holds something other than an
			// ActivationService. It returns null when Current is null.
			return (ActivationService)ActivationService.Current;
		}

		internal static void InitializeLicensing()
		{
			Bootstrapper.Initialize();
		}

		internal static object ResolveResource(int a)
		{
			return StringTable.Lookup(a);
		}

		private static object LicenseSource;

		private static object ActivationSource;

		internal static object Current;

		[Serializable]
		private sealed class ModuleIdSelector
		{
			/// <summary>
			/// Initialize runs before Instance is created, so the instance constructor's own
			/// Initialize call is its second run.
			/// </summary>
			static ModuleIdSelector()
			{
				ActivationService.ModuleIdSelector.Initialize();
				ActivationService.ModuleIdSelector.Instance = new ActivationService.ModuleIdSelector();
			}

			public ModuleIdSelector()
			{
				ActivationService.ModuleIdSelector.Initialize();
			}

			/// <summary>
			/// Used as a key selector that maps a module to its Id. A null module throws
			/// NullReferenceException inside ReadModuleId.
			/// </summary>
			internal int GetModuleId(ModuleLicense r)
			{
				return ActivationService.ModuleIdSelector.ReadModuleId(r);
			}

			internal static void Initialize()
			{
				Bootstrapper.Initialize();
			}

			internal static bool IsInstanceMissing()
			{
				return ActivationService.ModuleIdSelector.sharedInstance == null;
			}

			internal static ActivationService.ModuleIdSelector GetSharedInstance()
			{
				return ActivationService.ModuleIdSelector.sharedInstance;
			}

			internal static int ReadModuleId(object a)
			{
				return ((ModuleLicense)a).Id;
			}

			public static readonly ActivationService.ModuleIdSelector Instance;

			public static Func<ModuleLicense, int> IdSelector;

			private static ActivationService.ModuleIdSelector sharedInstance;
		}

		private sealed class ActivationContext
		{
			public ActivationContext()
			{
				Bootstrapper.Initialize();
			}

			/// <summary>
			/// Statuses 1 and 2 get the shorter message, which gives the product name and status.
			/// Every other value, including 0, negative numbers and undefined enum values, gets the
			/// detailed message, which also includes SerialNumber. For example, status 3 gives
			/// message 214940 with {0}=ProductName, {1}="3" or the enum name, and {2}=SerialNumber.
			/// </summary>
			internal string FormatStatusMessage(QvxUserShared.User.ModuleActivationStatus s)
			{
				// The comparison is on the underlying int. Values outside the enum's declared
				// members still take one of the two branches and never throw here.
				if ((int)s < 1 || (int)s > 2)
				{
					// string.Format throws FormatException if the looked-up text references a
					// placeholder above {2}. It does the same if the text is null.
					return (string)ActivationService.ActivationContext.FormatDetailedMessage(ActivationService.ActivationContext.ResolveMessage(214940), this.ProductName, s.ToString(), this.SerialNumber);
				}
				return (string)ActivationService.ActivationContext.FormatMessage(ActivationService.ActivationContext.ResolveMessage(214920), this.ProductName, s.ToString());
			}

			internal bool MatchesSerial(ModuleLicense m)
			{
				// Compares serials with string equality, which is ordinal and case-sensitive. Two
				// nulls count as equal, so a module with no serial matches a context whose
				// SerialNumber is unset.
				return ActivationService.ActivationContext.AreEqualStrings(ActivationService.ActivationContext.GetSerial(m), this.SerialNumber);
			}

			internal static bool HasNoSharedInstance()
			{
				return ActivationService.ActivationContext.SharedInstance == null;
			}

			internal static ActivationService.ActivationContext GetSharedInstanceOrNull()
			{
				return ActivationService.ActivationContext.SharedInstance;
			}

			internal static object ResolveMessage(int a)
			{
				return StringTable.Lookup(a);
			}

			internal static object FormatMessage(object a, object b, object c)
			{
				return string.Format((string)a, b, c);
			}

			internal static object FormatDetailedMessage(object a, object b, object c, object d)
			{
				return string.Format((string)a, b, c, d);
			}

			internal static object GetSerial(object a)
			{
				return ((ModuleLicense)a).Serial;
			}

			internal static bool AreEqualStrings(object a, object b)
			{
				// Each argument must be a string or null. Any other object throws
				// InvalidCastException before the comparison is made.
				return (string)a == (string)b;
			}

			public string ProductName;

			public string SerialNumber;

			internal static ActivationService.ActivationContext SharedInstance;
		}

		private sealed class ModuleMatcher
		{
			public ModuleMatcher()
			{
				ActivationService.ModuleMatcher.InitializeInternal();
			}

			/// <summary>
			/// An activation belongs to TargetModule when its ModuleId equals the module's Id.
			/// TargetModule must be set first, or GetModuleId throws NullReferenceException.
			/// </summary>
			internal bool MatchesModule(ModuleActivation a)
			{
				return ActivationService.ModuleMatcher.GetActivationModuleId(a) == ActivationService.ModuleMatcher.GetModuleId(this.TargetModule);
			}

			internal static void InitializeInternal()
			{
				Bootstrapper.Initialize();
			}

			internal static bool IsSharedInstanceMissing()
			{
				return ActivationService.ModuleMatcher.SharedInstance == null;
			}

			internal static ActivationService.ModuleMatcher GetSharedInstance()
			{
				return ActivationService.ModuleMatcher.SharedInstance;
			}

			internal static int GetActivationModuleId(object a)
			{
				return ((ModuleActivation)a).ModuleId;
			}

			internal static int GetModuleId(object a)
			{
				return ((ModuleLicense)a).Id;
			}

			public ModuleLicense TargetModule;

			internal static ActivationService.ModuleMatcher SharedInstance;
		}

		[StructLayout(LayoutKind.Auto)]
		private partial struct CanActivateModuleState
		{
			public int State;

			public AsyncTaskMethodBuilder<bool> Builder;

			public ModuleLicense module;

			public int clientid;

			public int deviceid;

			private ModuleActivation activation2;

			private ModuleLicense cachedModule;

			/// <summary>
			/// A single awaiter field serves every await of Task&lt;int&gt; in this machine. It is
			/// cleared and reused between awaits, so two such awaits can never be pending at once.
			/// </summary>
			private TaskAwaiter<int> awaiter;

			private ModuleActivation activation;

			private static object sharedState;
		}
	}
}
