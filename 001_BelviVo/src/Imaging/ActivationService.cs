using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Imaging
{
	internal partial class ActivationService
	{
		[AsyncStateMachine(typeof(ActivationService.AuthenticateStateMachine))]
		internal static Task<int> AuthenticateAsync(object a, int b)
		{
            // State -1 marks the machine as not yet started. The first MoveNext begins at the top
            // of the body. Every entry point below uses the same -1 start value.
            AuthenticateStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<int>.Create(),
                auth = (LanraVia.User.Authentification)a,
                jtlkunde = b,
                State = -1
            };
            // The builder is copied to a local so Start gets its own receiver. Start runs MoveNext
            // on the calling thread up to the first await that has not already completed. Any code
            // before that await therefore runs before this method returns.
            AsyncTaskMethodBuilder<int> builder = stateMachine.Builder;
			builder.Start<AuthenticateStateMachine>(ref stateMachine);
			// The Task is read from the struct's field after Start, not from the local copy. The
			// machine completes the builder stored in its own field, so that field is the one that
			// carries the result.
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ClientUploadMachine))]
		private static Task<int> InitializeClientAsync(object a)
		{
            ClientUploadMachine stateMachine = new()
            {
                builder = AsyncTaskMethodBuilder<int>.Create(),
                client = (UserAccount)a,
                state = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.builder;
			builder.Start<ClientUploadMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ClientSubmitter))]
		private static Task<int> ShutdownClientAsync(object a)
		{
            ClientSubmitter stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<int>.Create(),
                client = (UserAccount)a,
                State = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.Builder;
			builder.Start<ClientSubmitter>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.CustomerRegistrationStateMachine))]
		internal static Task<bool> ValidatePersonalDataAsync(object a, object b)
		{
            CustomerRegistrationStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<bool>.Create(),
                personaldata = (ClientActivation)a,
                auth = (LanraVia.User.Authentification)b,
                State = -1
            };
            AsyncTaskMethodBuilder<bool> builder = stateMachine.Builder;
			builder.Start<CustomerRegistrationStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DeviceInfoStateMachine))]
		internal static Task<ClientMachine> RegisterDeviceAsync(object a, object b)
		{
            DeviceInfoStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<ClientMachine>.Create(),
                deviceid = (TokenPath)a,
                creator = (string)b,
                State = -1
            };
            AsyncTaskMethodBuilder<ClientMachine> builder = stateMachine.Builder;
			builder.Start<DeviceInfoStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.LoadModuleStateMachine))]
		internal static Task<ModuleLicense> LoadModuleAsync(object a)
		{
            LoadModuleStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<ModuleLicense>.Create(),
                devicerecord = (ClientMachine)a,
                State = -1
            };
            AsyncTaskMethodBuilder<ModuleLicense> builder = stateMachine.Builder;
			builder.Start<LoadModuleStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DeviceLookup))]
		private static Task<ClientMachine> FindDeviceAsync(object a)
		{
            DeviceLookup stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<ClientMachine>.Create(),
                deviceid = (TokenPath)a,
                State = -1
            };
            AsyncTaskMethodBuilder<ClientMachine> builder = stateMachine.Builder;
			builder.Start<DeviceLookup>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DeviceUploadMachine))]
		private static Task<int> RenameDeviceAsync(object a, object b)
		{
            DeviceUploadMachine stateMachine = new()
            {
                builder = AsyncTaskMethodBuilder<int>.Create(),
                deviceid = (TokenPath)a,
                mashinename = (string)b,
                state = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.builder;
			builder.Start<DeviceUploadMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DeviceRecordSaveMachine))]
		private static Task<int> RemoveDeviceAsync(object a)
		{
            DeviceRecordSaveMachine stateMachine = new()
            {
                builder = AsyncTaskMethodBuilder<int>.Create(),
                devicerecord = (ClientMachine)a,
                state = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.builder;
			builder.Start<DeviceRecordSaveMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.SaveModulesMachine))]
		internal static Task SyncPersonalDataAsync(object a, object b)
		{
            SaveModulesMachine stateMachine = new()
            {
                Builder = CreateBuilder(),
                personaldata = (ClientActivation)a,
                State = -1
            };
            AsyncTaskMethodBuilder builder = stateMachine.Builder;
			builder.Start<SaveModulesMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ActivationStateMachine))]
		internal static Task<string> GenerateActivationKeyAsync(object a, object b, object c)
		{
            ActivationStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<string>.Create(),
                serialno = (string)a,
                qvarticleno = (string)b,
                personaldata = (ClientActivation)c,
                State = -1
            };
            AsyncTaskMethodBuilder<string> builder = stateMachine.Builder;
			builder.Start<ActivationStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.CanActivateModuleState))]
		internal static Task<bool> CanActivateModuleAsync(object a, int b, int c, List<ModuleLicense> d)
		{
            CanActivateModuleState stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<bool>.Create(),
                module = (ModuleLicense)a,
                clientid = b,
                deviceid = c,
                State = -1
            };
            AsyncTaskMethodBuilder<bool> builder = stateMachine.Builder;
			builder.Start<CanActivateModuleState>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ModuleListSyncStateMachine))]
		internal static Task SaveModulesAsync(List<ModuleLicense> a)
		{
            ModuleListSyncStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder.Create(),
                modules = a,
                State = -1
            };
            AsyncTaskMethodBuilder builder = stateMachine.Builder;
			builder.Start<ModuleListSyncStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ActivateDeviceStateMachine))]
		private static Task ActivateDeviceAsync(object a, int b, int c)
		{
            ActivateDeviceStateMachine stateMachine = new()
            {
                module = (ModuleLicense)a,
                State = -1,
                clientid = b,
                deviceid = c,
                Builder = CreateBuilder()
            };
            AsyncTaskMethodBuilder builder = stateMachine.Builder;
			builder.Start<ActivateDeviceStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DeactivateStateMachine))]
		private static Task<int> DeactivateAsync(object a)
		{
            DeactivateStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<int>.Create(),
                activation = (ModuleActivation)a,
                State = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.Builder;
			builder.Start<DeactivateStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ClientSerialsStateMachine))]
		internal static Task<List<ModuleLicense>> GetModulesAsync(int a)
		{
            ClientSerialsStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<List<ModuleLicense>>.Create(),
                clientid = a,
                State = -1
            };
            AsyncTaskMethodBuilder<List<ModuleLicense>> builder = stateMachine.Builder;
			builder.Start<ClientSerialsStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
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

		[AsyncStateMachine(typeof(ActivationService.CountActivationsStateMachine))]
		public static Task<int> CountActivationsAsync(object a)
		{
            CountActivationsStateMachine stateMachine = new()
            {
                builder = AsyncTaskMethodBuilder<int>.Create(),
                module = (ModuleLicense)a,
                state = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.builder;
			builder.Start<CountActivationsStateMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.FindModuleStateMachine))]
		private static Task<ModuleLicense> FindModuleAsync(object a)
		{
            FindModuleStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<ModuleLicense>.Create(),
                serialno = (string)a,
                State = -1
            };
            AsyncTaskMethodBuilder<ModuleLicense> builder = stateMachine.Builder;
			builder.Start<FindModuleStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.ProcessQueueStateMachine))]
		public static Task<int> ProcessQueueAsync()
		{
            ProcessQueueStateMachine stateMachine = new()
            {
                builder = AsyncTaskMethodBuilder<int>.Create(),
                state = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.builder;
			builder.Start<ProcessQueueStateMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.CheckConnectionStateMachine))]
		public static Task<int> CheckConnectionAsync()
		{
            CheckConnectionStateMachine stateMachine = new()
            {
                builder = AsyncTaskMethodBuilder<int>.Create(),
                state = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.builder;
			builder.Start<CheckConnectionStateMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.SendDeviceVersionStateMachine))]
		internal static Task SendNotificationAsync(int a, bool b)
		{
            SendDeviceVersionStateMachine stateMachine = new()
            {
                Builder = CreateBuilder(),
                deviceid = a,
                ok = b,
                State = -1
            };
            AsyncTaskMethodBuilder builder = stateMachine.Builder;
			builder.Start<SendDeviceVersionStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.QueryDownloader<>))]
		private static Task<TResult> QueryAsync<TResult>(object a, object b)
		{
            QueryDownloader<TResult> stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<TResult>.Create(),
                query = (string)a,
                data = (string)b,
                State = -1
            };
            AsyncTaskMethodBuilder<TResult> builder = stateMachine.Builder;
			builder.Start<QueryDownloader<TResult>>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DownloadStringStateMachine))]
		internal static Task<string> ExecuteQueryAsync(object a, object b)
		{
            DownloadStringStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<string>.Create(),
                query = (string)a,
                data = (string)b,
                State = -1
            };
            AsyncTaskMethodBuilder<string> builder = stateMachine.Builder;
			builder.Start<DownloadStringStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		[AsyncStateMachine(typeof(ActivationService.DownloadStateMachine))]
		internal static Task<int> WriteDataAsync(object a, object b)
		{
            DownloadStateMachine stateMachine = new()
            {
                Builder = AsyncTaskMethodBuilder<int>.Create(),
                query = (string)a,
                data = (string)b,
                State = -1
            };
            AsyncTaskMethodBuilder<int> builder = stateMachine.Builder;
			builder.Start<DownloadStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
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
		private partial struct CanActivateModuleState : IAsyncStateMachine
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
