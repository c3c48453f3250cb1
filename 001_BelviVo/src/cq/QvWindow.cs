/*
 * Declares product and licensing contracts, pixel layouts and a data update listener. A product
 * configuration lists every edition version, including a None entry, along with links, databases,
 * maps and routing profiles. A permission holder takes one version through SetAllowed and keeps a
 * qqx value, and versions test qqx values with Supports and SupportsAll. The three-byte pixel
 * structs meet the struct constraints of the generic PixelConverter delegate. The listener's
 * methods return tasks, so callers can await each notification after deletes, changes, new records
 * or unit changes.
 */
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Logs;
using LanraVia.Navi.Profiles;
using LanraVia.Search;
using SimpleAuth;
using SimpleAuth.Client;
using System.Collections.Concurrent;

namespace cq
{
    public interface IProductConfig
    {
        IQvxVersion None { get; }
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


        string UpdateTxt { get; }

        string ShopName { get; }


        string GetLink( string key );
        string ShopWelcome { get; }
        string ShopRenewalCoupon { get; }
        List<LanraVia.Db.DefaultDbs.DbType> StandardDbs { get; }
        int MaxCountDbs { get; }

        /// <summary>
        /// Returns no value; any result text comes back through the out message.
        /// </summary>
        void CheckDatabase( ViewModel viewModel , bool silent , out string message );

        List<IMarkEx> Maps { get; }
        List<Profile> RoutingProfiles { get; }
        List<Profile> RoutingProfilesNoSubscription { get; }
        string GetTourenPortalUser { get; }

        SearchParameter DefaultSearchParameter { get; }

        void AddMenuItems( Eto.Forms.MenuItemCollection menuItems );

    }

    public interface IQvxVersion
    {
        string Name { get; }
        string QvArticleNo { get; }
        fn Edition { get; set; }
        string Description { get; }
        bool Supports( string name );
        bool Supports( qqx allowed );
        bool SupportsAll( qqx allowed );
        /// <summary>
        /// MaxCountDbs also appears on IProductConfig, so a version can carry its own limit besides
        /// the one on the product configuration.
        /// </summary>
        int MaxCountDbs { get; }
        int Priority { get; }
        int SortOrder { get; }
    }

    public interface IPermissionHolder
    {
        qqx Allowed { get; set; }
        /// <summary>
        /// Write-only: the initial value can be set but never read back through this interface.
        /// </summary>
        qqx AllowedInitially { set; }
        void SetAllowed( IQvxVersion version );
    }

    /// <summary>
    /// Pixel24A, Pixel24B and Pixel24C share the same three-byte sequential layout; only the type
    /// differs, which lets generic code such as PixelConverter tell them apart.
    /// </summary>
    public struct Pixel24A
    {
        public byte Byte0;
        public byte Byte1;
        public byte Byte2;
    }

    public struct Pixel24B
    {
        public byte Byte0;
        public byte Byte1;
        public byte Byte2;
    }
    public struct Pixel24C
    {
        public byte Byte0;
        public byte Byte1;
        public byte Byte2;
    }

    /// <summary>
    /// Internal, so only code in this assembly can use it; it holds four doubles in sequential
    /// order.
    /// </summary>
    internal struct Double4
    {
        public double X;
        public double Y;
        public double Z;
        public double W;
    }

    /// <summary>
    /// The destination is passed by ref, so a converter writes straight into an existing struct
    /// instead of returning a new one; both type arguments must be value types.
    /// </summary>
    public delegate void PixelConverter<TSource, TDestination>( TSource source , ref TDestination destination ) where TSource : struct where TDestination : struct;

    public interface IDataUpdateListener
    {
        /// <summary>
        /// Anzeige der POI bei Veränderung/Löschung von Datansätzen.
        /// </summary>
        /// <param name="selection"></param>
        System.Threading.Tasks.Task UpdateAfterDelete( Selection selection );
        System.Threading.Tasks.Task UpdateAfterChange( Selection selection , Eto.Forms.Control control , WhatsChanging whatsChanging );
        System.Threading.Tasks.Task UpdateAfterNew( Selection selection , bool select );
        System.Threading.Tasks.Task UpdateAfterUnitsChange();
    }
}
