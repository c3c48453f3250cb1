/*
 * Describes one product edition: its versions (None included), branding and help texts, update and
 * shop locations, database limits, maps, routing profiles and default search settings. It also
 * supplies hooks that act on a view model and add menu entries.
 */
namespace nP;

using System.Collections.Generic;
using LanraVia.Navi.Profiles;
using Eto.Forms;
using LanraVia;
using LanraVia.Maps.Projection;
using LanraVia.Db.DefaultDbs;
using LanraVia.Search;
using LanraVia.Db;

public interface IEdition
{
	IQvxVersion None {get;}
	List<IQvxVersion> AllQvxVersions { get; }
	bool AllowDemo { get; }
	bool ShowControlsNotAllowed { get; }
	bool FullAccountDialog { get; }
	string Icon { get; }
	string Impressum { get; }
	string AppName { get; }
	string WikiBase { get; }
	string RootFolder { get; }
	string UpdateXml { get; }
	string UpdateTxt {get;}
	string ShopName { get; }
	/// <summary>
	/// Takes a module id and returns a string, so each module can map to its own shop entry.
	/// </summary>
	string ShopDbByModuleId(string moduleid);
	string ShopWelcome { get; }
	string ShopRenewalCoupon { get; }
	List<DbType> StandardDbs { get; }
	int MaxCountDbs { get; }
	/// <summary>
	/// Because warning is an out parameter, every implementation must assign it on each return
	/// path, even when there is nothing to report.
	/// </summary>
	void PrecSwitchLevel(ViewModel vm, bool allowAutoZoomOut, out string warning);
	List<IMarkEx> Maps { get; }
	List<Profile> RoutingProfiles { get; }
	List<Profile> RoutingProfilesNoSubscription { get; }
	string GetTourenPortalUser { get; }
	SearchParameter DefaultSearchParameter { get; }
	void RegisterExtraChartDataSerieModules(MenuItemCollection where);
}
