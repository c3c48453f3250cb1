/*
 * Declares what a concrete application build has to supply. This covers its product editions and
 * trial key, names and icon, and string settings for the homepage, wiki, privacy, update and
 * installer locations. It also covers shop data, standard databases and their maximum count,
 * routing profiles, default search parameters, maps and earlier setups. Alongside these values
 * come hooks for localizing text, resolving a view model's text, choosing a package server and
 * filling a menu.
 */
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.DefaultDbs;
using LanraVia.Navi.Profiles;
using static LanraVia.Packages.QvFiles;
using LanraVia.Search;
using LanraVia.User;
using System.Collections.Generic;
namespace Imaging;
public interface IAppConfiguration
{
    IProductEdition None { get; }

    List<IProductEdition> AllQvxVersions { get; }

    IProductEdition TrialVersion { get; }

    string TrialKey { get; }

    bool AllowDemo { get; }

    bool ShowControlsNotAllowed { get; }

    bool FullAccountDialog { get; }

    string Icon { get; }

    string Impressum { get; }

    string AppName { get; }

    string WikiBase { get; }

    string Homepage { get; }

    string RootFolder { get; }

    string UpdateXml { get; }

    string UpdateTxt { get; }

    string ShopName { get; }

    string Localize(string text);

    string ShopWelcome { get; }

    string ShopRenewalCoupon { get; }

    List<string> UIElementsNotVisible { get; }

    List<DbType> StandardDbs { get; }

    int MaxCountDbs { get; }

    /// <summary>
    /// Hands its text back through the out parameter rather than a return value.
    /// </summary>
    void ResolveText(ViewModel viewModel, bool flag, out string text);

    List<Profile> RoutingProfiles { get; }

    List<Profile> RoutingProfilesNoSubscription { get; }

    Profile DefaultRoutingProfile { get; }

    /// <summary>
    /// Read as a property, not called as a method, despite its Get prefix.
    /// </summary>
    string GetTourenPortalUser { get; }

    SearchParameter DefaultSearchParameter { get; }

    string InstallDownloadPath { get; }

    string InstallerMac { get; }

    string InstallerWin { get; }

    string PrivacyLink { get; }

    string[] ShopProductIds { get; }

    /// <summary>
    /// The server is chosen from the given authentification, so callers must have one before
    /// asking.
    /// </summary>
    Server GetPackageServer(Authentification authentification);

    List<IMarkEx> Maps { get; }

    List<ReleaseInfo> AllPreviousSetups { get; }

    /// <summary>
    /// Adds entries to the passed Eto menu collection instead of returning a new menu.
    /// </summary>
    void BuildMenu(MenuItemCollection menuItems);
}
