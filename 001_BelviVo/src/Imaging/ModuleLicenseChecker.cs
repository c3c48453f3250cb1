/*
 * Decides whether licensed modules may be used, and maintains the module license lists of a client
 * activation. Fixed strings come from StringTable keys, and article numbers are compared with
 * MatchesArticleNo, which accepts an exact match or, for values of six or more characters, a match
 * where one value starts with the other. GetModuleUsageAllowed checks the whitelist, then the
 * activation's own module list, then the running product edition; IsModuleUsageAllowed runs an
 * authentication check before it. FindModule, GetModuleName, HasImportedModule and
 * UpdateModuleSerials search the shared list held by ModuleSyncService, so their results depend on
 * what the last LoadModulesAsync stored there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Navi.Profiles;
using LanraVia.Search;
using BelviVo;
using QvxUserShared.User;

namespace Imaging
{
	internal class ModuleLicenseChecker
	{
		/// <summary>
		/// Names in this list pass GetModuleUsageAllowed without any license lookup; IsWhitelisted
		/// also accepts names that start with a fixed prefix.
		/// </summary>
		private static List<string> Whitelist = new List<string>
		{
			StringTable.Lookup(14364),
			StringTable.Lookup(14912)
		};

		/// <summary>
		/// Compares status exactly and case-sensitively against five fixed strings; any other
		/// value, including null, yields unknown, and a non-string argument throws
		/// InvalidCastException.
		/// </summary>
		public static ShopStatus GetShopStatus(object status)
		{
			string obj = (string)status;
			if (obj == StringTable.Lookup(14002))
			{
				return ShopStatus.Ordered;
			}
			if (obj == StringTable.Lookup(14040))
			{
				return ShopStatus.Payed;
			}
			if (obj == StringTable.Lookup(14020))
			{
				return ShopStatus.Imported;
			}
			if (obj == StringTable.Lookup(14060))
			{
				return ShopStatus.Storno;
			}
			if (obj == StringTable.Lookup(14076))
			{
				return ShopStatus.Locked;
			}
			return ShopStatus.unknown;
		}

		/// <summary>
		/// A positive ClientId is accepted only if it is 12, 7, 269 or 1, and credentials are then
		/// never looked at; for example, ClientId 5 returns false. A ClientId of zero or less falls
		/// through to the username check.
		/// </summary>
		private static bool IsAuthenticated(object activation)
		{
			ClientActivation obj0 = (ClientActivation)activation;
			if (obj0.ClientId > 0)
			{
				if (obj0.ClientId == 12)
				{
					return true;
				}
				if (obj0.ClientId == 7)
				{
					return true;
				}
				if (obj0.ClientId == 269)
				{
					return true;
				}
				return obj0.ClientId == 1;
			}

			// Only UserPassword64 is set, from Auth64, and the resulting Username is then compared
			// against three fixed names.
			LanraVia.User.Authentification obj = new LanraVia.User.Authentification()
			{
				UserPassword64 = obj0.Auth64
			};
			if (obj.Username == StringTable.Lookup(14092))
			{
				return true;
			}
			if (obj.Username == StringTable.Lookup(14122))
			{
				return true;
			}
			return obj.Username == StringTable.Lookup(14150);
		}

		/// <summary>
		/// The checks run in a fixed order and the first failure is returned: whitelist, a usable
		/// license for name, activation (only with exSafe), expiry, and finally the product
		/// edition's feature set.
		/// </summary>
		internal static ModuleUsageAllowed GetModuleUsageAllowed(object licName, object activation, object actualVersion, bool exSafe = false)
		{
			string name = (string)licName;
			if (IsWhitelisted(name))
			{
				return ModuleUsageAllowed.Yes;
			}

			ModuleLicense odi_;

			List<ModuleLicense> list = ((ClientActivation)activation).Modules;
			if (list == null)
			{
				odi_ = null;
			}
			else
			{
				// Find returns the first match in list order, so when several licenses share an
				// article only the first that is neither locked nor expiring soon is checked. A
				// null Modules list is treated the same as having no license.
				odi_ = list.Find((ModuleLicense m) => MatchesArticleNo(m.QvArticleNo, name) && !m.IsLocked() && !m.IsExpiredSoon());
			}
			ModuleLicense odi = odi_;

			if (odi == null)
			{
				return ModuleUsageAllowed.NoLicenseForModuleFound;
			}

			// Without exSafe, a license that is not activated can still produce Yes.
			if (exSafe)
			{
				if (odi.IsNotActivated())
				{
					return ModuleUsageAllowed.ModuleNotActivated;
				}
			}

			if (odi.IsExpiredSoon())
			{
				return ModuleUsageAllowed.ModuleIsExpired;
			}

			// Holding a license is not enough on its own: the running edition must also report the
			// feature under the same name.
			if (!((IProductEdition)actualVersion).HasFeature(name))
			{
				return ModuleUsageAllowed.DeniedByActualVersion;
			}

			return ModuleUsageAllowed.Yes;
		}

		internal static bool IsModuleUsageAllowed(object activation)
		{
			if (activation == null)
			{
				return false;
			}
			if (!IsAuthenticated(activation))
			{
				return false;
			}
			// A single fixed module name is checked against QvxApp.ActualVersion, with exSafe off.
			return GetModuleUsageAllowed(StringTable.Lookup(14200), activation, QvxApp.ActualVersion, false) == ModuleUsageAllowed.Yes;
		}

		internal static bool IsAuthenticationValid(object activation)
		{
			if (activation == null)
			{
				return false;
			}
			return IsAuthenticated(activation);
		}

		/// <summary>
		/// Merges obj2 into obj, keyed by Serial: unknown serials are appended as the same object,
		/// and known ones have four fields overwritten while keeping all others. A null obj2
		/// changes nothing. If obj2 holds a serial twice, the first entry is added and the second
		/// one's fields are then written onto that same object.
		/// </summary>
		internal static void MergeModules(List<ModuleLicense> obj, List<ModuleLicense> obj2)
		{
			if (obj2 == null)
			{
				return;
			}
			using (List<ModuleLicense>.Enumerator enumerator = obj2.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ModuleLicense m = enumerator.Current;
					ModuleLicense odi = obj.Find((ModuleLicense lmo) => lmo.Serial == m.Serial);
					if (odi == null)
					{
						obj.Add(m);
					}
					else
					{
						odi.DownloadLink = m.DownloadLink;
						odi.DownloadInfo = m.DownloadInfo;
						odi.OrderStatus = m.OrderStatus;
						odi.MaxUsage = m.MaxUsage;
					}
				}
			}
		}

		/// <summary>
		/// Updates every module against all of the client's other modules, with modules having
		/// ActUsage &gt; 0 first and then those with ActUsage 0, so modules in use are processed
		/// before unused ones. Modules with a negative ActUsage are not updated.
		/// </summary>
		internal static void RefreshModuleList(object activation)
		{
			ClientActivation client = (ClientActivation)activation;
			if (client.Modules == null)
			{
				return;
			}

			foreach (ModuleLicense module in client.Modules.Where((ModuleLicense lmo) => lmo.ActUsage > 0))
			{
				// Exclusion is by reference, so a distinct but equal copy of the module stays in
				// others.
				List<ModuleLicense> others = client.Modules.Where((ModuleLicense lmo) => !ReferenceEquals(lmo, module)).ToList();
				module.UpdateActivationStatus(client, others);
			}

			foreach (ModuleLicense module in client.Modules.Where((ModuleLicense lmo) => lmo.ActUsage == 0))
			{
				List<ModuleLicense> others = client.Modules.Where((ModuleLicense lmo) => !ReferenceEquals(lmo, module)).ToList();
				module.UpdateActivationStatus(client, others);
			}
		}

		/// <summary>
		/// For each article that has at least one module with UsageDays &gt; 0, orders all of that
		/// article's modules by Created and carries unused days forward into LeftoverDays. The
		/// first module's LeftoverDays is left unchanged, and Modules must not be null here.
		/// </summary>
		internal static void UpdateUsageDays(object activation)
		{
			ClientActivation client = (ClientActivation)activation;
			List<string> list3 = client.Modules.Where(
				(ModuleLicense lmo) => lmo.UsageDays > 0
			).Select(
				(ModuleLicense x) => x.QvArticleNo
			).Distinct().ToList();
			foreach (string x2 in list3)
			{
				List<ModuleLicense> list4 = client.Modules.Where((ModuleLicense lmo) => lmo.QvArticleNo == x2).OrderBy((ModuleLicense x) => x.Created).ToList();
				int i = 1;
				while (i < list4.Count)
				{
					DateTime previous = list4[i - 1].GetEarliestPendingDate();
					TimeSpan timeSpan = list4[i].GetEarliestPendingDate() - previous;
					double days = timeSpan.TotalDays;
					// Example: the previous module has UsageDays 30 and the pending dates are 10
					// days apart, so num is 20 and LeftoverDays becomes the previous LeftoverDays
					// plus 20. At 40 days apart num is -10, and only the previous LeftoverDays
					// carries over.
					double num = list4[i - 1].UsageDays - days;
					list4[i].LeftoverDays = list4[i - 1].LeftoverDays + ((num > 0.0) ? num : 0.0);
					i++;
				}
			}
		}

		/// <summary>
		/// Candidate editions are every catalog edition when the client is verified, plus a
		/// TrialModule when the OEM configuration allows demos. The method returns the first
		/// activatable match in edition order; failing that, a usable non-trial match; otherwise
		/// null, including when Modules is null or there are no candidates.
		/// </summary>
		internal static ModuleLicense FindModuleByProfile(object activation)
		{
			ClientActivation client = (ClientActivation)activation;
			if (client.Modules == null)
			{
				return null;
			}
			List<IProductEdition> list = new List<IProductEdition>();
			if (client.Verified)
			{
				list.AddRange(ModuleCatalog.GetAllEditions());
			}
			if (QvxApp.OemConfig.AllowDemo)
			{
				list.Add(new TrialModule());
			}

			foreach (IProductEdition edition in list)
			{
				ModuleLicense odi2 = client.Modules.Find((ModuleLicense lmo) => lmo.CanActivate() && MatchesArticleNo(lmo.QvArticleNo, edition.QvArticleNo));
				if (odi2 != null)
				{
					return odi2;
				}
			}

			ModuleLicense result = null;
			// Unlike the first loop, this one does not stop at a hit, so the match for the last
			// edition in the list wins.
			foreach (IProductEdition edition in list)
			{
				ModuleLicense odi3 = client.Modules.Find((ModuleLicense lmo) => lmo.CanUse() && !lmo.IsTrialArticle() && MatchesArticleNo(lmo.QvArticleNo, edition.QvArticleNo));
				if (odi3 != null)
				{
					result = odi3;
				}
			}
			return result;
		}

		/// <summary>
		/// Example: "ABCDEF" matches "ABCDEF-1" in either order, while "ABC" matches only "ABC". A
		/// null or empty first always gives false; a null second gives false when first is shorter
		/// than six characters and throws otherwise.
		/// </summary>
		internal static bool MatchesArticleNo(object first, object second)
		{
			string a = (string)first;
			string b = (string)second;
			if (string.IsNullOrEmpty(a))
			{
				return false;
			}
			if (a == b)
			{
				return true;
			}
			if (a.Length < 6 || b.Length < 6)
			{
				return false;
			}
			if (a.StartsWithCaseInvariant(b))
			{
				return true;
			}
			return b.StartsWithCaseInvariant(a);
		}

		/// <summary>
		/// Only these two search sources map to a module; every other source, and any module
		/// missing from the shared list, gives null.
		/// </summary>
		internal static ModuleLicense GetModuleForWhere(SearchParameter.eWhere where)
		{
			if (where == SearchParameter.eWhere.Mapsforge)
			{
				return FindModule(StringTable.Lookup(13886));
			}
			if (where == SearchParameter.eWhere.Itinero)
			{
				return FindModule(StringTable.Lookup(13870));
			}
			return null;
		}

		/// <summary>
		/// Lists the modules a routing profile needs, each found with FindModule, so entries can be
		/// null unless the Telogis branch drops them. OfflineOnly takes precedence over the engine,
		/// and any engine or branch without a rule returns null rather than an empty list.
		/// </summary>
		internal static List<ModuleLicense> GetProfileModules(object profile)
		{
			Profile r = (Profile)profile;
			ModuleLicense offlineModule = FindModule(StringTable.Lookup(13948));
			ModuleLicense mapModule = FindModule(StringTable.Lookup(13916));
			// The running edition's own article number represents the main module in the offroad
			// and roadbook lists.
			string articleNo = QvxApp.ActualVersion.QvArticleNo;
			if (r.HasOption(MoreOptionFlags.OfflineOnly))
			{
				return new List<ModuleLicense>
				{
					FindModule(StringTable.Lookup(13886)),
					offlineModule,
					mapModule,
				};
			}
			switch (r.Engine)
			{
				case OptionFlags.EngineOnroadQMR:
					// A QMR profile whose RouterDb lacks this fragment falls through to null.
					if (r.RouterDb.ContainsCaseInvariant(StringTable.Lookup(14216)))
					{
						return new List<ModuleLicense>
						{
							FindModule(StringTable.Lookup(14232))
						};
					}
					break;
				case OptionFlags.EngineOffroad:
					if (r.HasOption(MoreOptionFlags.MapOnly))
					{
						return new List<ModuleLicense>
						{
							FindModule(StringTable.Lookup(13886)),
							offlineModule,
							mapModule
						};
					}
					return new List<ModuleLicense>
					{
						FindModule(articleNo),
						FindModule(StringTable.Lookup(13870)),
						FindModule(StringTable.Lookup(13886)),
						offlineModule,
						mapModule
					};
				case OptionFlags.EngineOnroadGoogle:
				case OptionFlags.EngineOnroadBing:
					// On QVM the Google and Bing engines fall through to null.
					if (!LanraVia.PlatformDependant.IsQVM)
					{
						return new List<ModuleLicense>
						{
							FindModule(StringTable.Lookup(13886)),
							offlineModule,
							mapModule
						};
					}
					break;
				case OptionFlags.EngineRoadbook:
					return new List<ModuleLicense>
					{
						FindModule(articleNo),
						FindModule(StringTable.Lookup(13870)),
						FindModule(StringTable.Lookup(13886)),
						offlineModule,
						mapModule
					};
				case OptionFlags.EngineOnroadTelogis:
					// Each region name resolved from RouterDb is looked up, and regions that have
					// no module are dropped.
					return RepositoryLoader.ResolveRegionNames(r.RouterDb).Select(
						(string i) => FindModule(i)).Where(
						(ModuleLicense j) => j != null).ToList();
			}
			return null;
		}

		/// <summary>
		/// Returns the first match of the stored pattern, or an empty string if nothing matches;
		/// null text makes Regex.Match throw ArgumentNullException.
		/// </summary>
		public static string ExtractVersionNumber(object text)
		{
			string pattern = StringTable.Lookup(14248);
			Match match = Regex.Match((string)text, pattern);
			return match.Value;
		}

		/// <summary>
		/// articleNo is passed as MatchesArticleNo's first argument, so a null or empty value finds
		/// nothing and returns null.
		/// </summary>
		internal static ModuleLicense FindModule(object articleNo)
		{
			string rvunx = (string)articleNo;
			return GetModules().Find((ModuleLicense m) => MatchesArticleNo(rvunx, m.QvArticleNo));
		}

		internal static string GetModuleName(object articleNo)
		{
			string mfvl = (string)articleNo;
			ModuleLicense odi = GetModules().Find((ModuleLicense m) => MatchesArticleNo(mfvl, m.QvArticleNo));
			if (odi == null)
			{
				return "";
			}
			return odi.Name;
		}

		/// <summary>
		/// Only import status 1 or 4 counts as imported.
		/// </summary>
		internal static bool HasImportedModule(object articleNo)
		{
			string search = (string)articleNo;
			return GetModules().Find((ModuleLicense m) => MatchesArticleNo(search, m.QvArticleNo) && (m.ImportStatus == 1 || m.ImportStatus == 4)) != null;
		}

		internal static bool IsWhitelisted(object name)
		{
			// List.Contains returns false for null, but the StartsWith call then throws
			// NullReferenceException.
			return Whitelist.Contains((string)name) || ((string)name).StartsWith(StringTable.Lookup(14276));
		}

		/// <summary>
		/// Compares exactly, and each call returns a new list, so callers may modify it. Four
		/// article numbers share one eight-entry feature list, and unknown or null values give an
		/// empty list.
		/// </summary>
		public static List<string> GetModuleFeatures(object articleNo)
		{
			string mwx = (string)articleNo;
			if (mwx == null)
			{
				return new List<string>();
			}
			if (mwx == StringTable.Lookup(13870))
			{
				return new List<string>
				{
					StringTable.Lookup(13886)
				};
			}
			if (mwx == StringTable.Lookup(14284))
			{
				return new List<string>
				{
					StringTable.Lookup(14444)
				};
			}
			if (mwx == StringTable.Lookup(14316))
			{
				return new List<string>
				{
					StringTable.Lookup(14428)
				};
			}
			if (mwx == StringTable.Lookup(14364))
			{
				return new List<string>
				{
					StringTable.Lookup(14460)
				};
			}
			if (mwx == StringTable.Lookup(14380))
			{
				return new List<string>
				{
					StringTable.Lookup(14476),
					StringTable.Lookup(14492)
				};
			}
			if (mwx == StringTable.Lookup(14412))
			{
				return new List<string>
				{
					StringTable.Lookup(14316),
					StringTable.Lookup(14428)
				};
			}
			if (mwx == StringTable.Lookup(14300)
				|| mwx == StringTable.Lookup(14332)
				|| mwx == StringTable.Lookup(14348)
				|| mwx == StringTable.Lookup(14396))
			{
				return new List<string>
				{
					StringTable.Lookup(14508),
					StringTable.Lookup(14524),
					StringTable.Lookup(14540),
					StringTable.Lookup(14556),
					StringTable.Lookup(14300),
					StringTable.Lookup(14572),
					StringTable.Lookup(14588),
					StringTable.Lookup(14604)
				};
			}
			return new List<string>();
		}

		/// <summary>
		/// Only four fixed edition names count as non-evaluation; every other value, including
		/// null, returns true.
		/// </summary>
		public static bool IsEvaluationEdition(object edition)
		{
			string name = (string)edition;
			if (name == StringTable.Lookup(14620))
			{
				return false;
			}
			if (name == StringTable.Lookup(14232))
			{
				return false;
			}
			if (name == StringTable.Lookup(14636))
			{
				return false;
			}
			if (name == StringTable.Lookup(14652))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Must complete before the lookups built on GetModules can see current data.
		/// </summary>
		internal static async Task LoadModulesAsync()
		{
			await ModuleSyncService.RefreshDataAsync();
		}

		internal static List<ModuleLicense> GetModules()
		{
			return ModuleSyncService.AllModules;
		}

		private static ModuleLicense CreateModule(int importStatus, object articleNo, object name)
		{
			ModuleLicense module = new ModuleLicense();
			module.ImportStatus = importStatus;
			module.QvArticleNo = (string)articleNo;
			module.Name = (string)name;
			return module;
		}

		/// <summary>
		/// A bundle's article number contains or starts with one of seven fixed fragments, and its
		/// order status is not the string GetShopStatus maps to Storno. A null QvArticleNo throws.
		/// </summary>
		private static bool IsImportedBundle(ModuleLicense m)
		{
			bool matches = m.QvArticleNo.Contains(StringTable.Lookup(214656))
				|| m.QvArticleNo.Contains(StringTable.Lookup(214686))
				|| m.QvArticleNo.Contains(StringTable.Lookup(214716))
				|| m.QvArticleNo.StartsWithCaseInvariant(StringTable.Lookup(214746))
				|| m.QvArticleNo.StartsWithCaseInvariant(StringTable.Lookup(214772))
				|| m.QvArticleNo.StartsWithCaseInvariant(StringTable.Lookup(214798))
				|| m.QvArticleNo.StartsWithCaseInvariant(StringTable.Lookup(214824));
			if (!matches)
			{
				return false;
			}
			return m.OrderStatus != StringTable.Lookup(14060);
		}

		/// <summary>
		/// Each bundle is split on '-', and its first two parts are looked up in the shared list;
		/// if either part is missing, the bundle is kept. Otherwise the bundle is removed and a
		/// clone is added for each part that passes its own test, so a bundle can vanish with no
		/// replacement. A clone's Serial is the bundle's Serial with the bundle article number
		/// replaced by the part's.
		/// </summary>
		internal static void UpdateModuleSerials(ref List<ModuleLicense> modules)
		{
			// Iterates over a snapshot, so removing from and adding to modules inside the loop
			// does not disturb it, and added copies are never examined again.
			List<ModuleLicense> bundles = modules.Where(IsImportedBundle).ToList();
			foreach (ModuleLicense bundle in bundles)
			{
				try
				{
					// An article with no '-' makes parts[1] throw once the second lookup's lambda
					// runs; the catch logs it and the bundle stays in the list.
					string[] parts = bundle.QvArticleNo.Split(new char[] { '-' });
					ModuleLicense first = GetModules().Find((ModuleLicense m) => m.QvArticleNo == parts[0]);
					ModuleLicense second = GetModules().Find((ModuleLicense m) => m.QvArticleNo == parts[1]);
					if (first == null || second == null)
					{
						continue;
					}

					modules.Remove(bundle);

					string firstArticle = first.QvArticleNo;
					if (firstArticle == StringTable.Lookup(14668)
						|| firstArticle == StringTable.Lookup(14684)
						|| firstArticle == StringTable.Lookup(14700)
						|| firstArticle == StringTable.Lookup(14716))
					{
						ModuleLicense copy = bundle.Clone();
						copy.Name = first.Name;
						copy.QvArticleNo = first.QvArticleNo;
						copy.Serial = bundle.Serial.Replace(bundle.QvArticleNo, copy.QvArticleNo);
						modules.Add(copy);
					}

					if (second.QvArticleNo.StartsWithCaseInvariant(StringTable.Lookup(14732)))
					{
						ModuleLicense extra = bundle.Clone();
						extra.Name = second.Name;
						extra.QvArticleNo = second.QvArticleNo;
						// The second-part copy gets a fixed download link, fixed download info and
						// a 365-day usage period, whatever the bundle held.
						extra.DownloadLink = StringTable.Lookup(14744);
						extra.DownloadInfo = StringTable.Lookup(14832);
						extra.UsageDays = 365;
						extra.Serial = bundle.Serial.Replace(bundle.QvArticleNo, extra.QvArticleNo);
						modules.Add(extra);
					}
				}
				catch (Exception ex)
				{
					// Logs the error and moves on to the next bundle; if the exception came after
					// Remove, the bundle stays removed and only the copies added so far remain.
					QvxApp.Diagnose.AddEvent(StringTable.Lookup(14870), LanraVia.Diagnose.EventType.Error, bundle.QvArticleNo + StringTable.Lookup(588) + ex.Message, false);
				}
			}
		}
	}
}
