/*
 * Chooses the small icons shown in the explorer grid for database items, files, connections and
 * datatypes, mostly by composing an icon name from string resources and asking IconFactory for
 * that bitmap. GetItemImage dispatches on the runtime type of an item and hands off to
 * GetDatatypeStateImage, GetCachedItemImage or GetMapItemImage, and GetOverlayImage draws a second
 * icon on top of its result. GetCachedItemImage builds a name from item kind, read-only flag and
 * state, and keeps each finished bitmap in a static cache keyed by that name plus the overlay, so
 * repeated grid rows reuse one image.
 */
using System;
using System.IO;
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Gps;
using LanraVia.Files;
using MeltaLia;
using BelviVo.Settings;
using BelviVo.UI.Icons;
using Imaging;


namespace BelviVo.UI.Xplorer;
/// <summary>
/// Holds no instance state; every member is static and the caches are shared by all callers.
/// </summary>
public class GridImages
{
    private static ObjectCache<string, Image> _mergeImagesCache = new ObjectCache<string, Image>();
    /// <summary>
    /// Keyed by composed icon name followed by the overlay name, and filled only by
    /// GetCachedItemImage.
    /// </summary>
    private static ObjectCache<string, Image> _cache = new ObjectCache<string, Image>();	// image cache

    /// <summary>
    /// Takes the item's own icon from GetItemImage and merges the overlay icon onto it; the cast
    /// means GetItemImage must have produced a Bitmap for this item.
    /// </summary>
    public static Image GetOverlayImage(object o, object opt)
    {
        Image image = GetItemImage(o);
        Bitmap bitmap = IconFactory.GetXplorerBitmap(opt);
        return QvxApp.StyleFactory.MergeIconOnImage((Bitmap)image, bitmap);
    }

    // Returning images for grid usage
    public static Image GetFileTypeImage(object o)
    {
        // The extension of the file name, with one resource string removed from it, becomes the
        // suffix of a per-extension icon name.
        string text = Path.GetExtension(((LanraVia.Files.FileProperties)o).Name).Replace(StringResources.GetString(120), "");
        Bitmap bitmap = IconFactory.GetXplorerBitmap(StringResources.GetString(38652) + text);
        // No icon exists for this extension, so a fixed fallback icon is used instead and the
        // method never returns null from this path.
        if (bitmap == null)
        {
            bitmap = IconFactory.GetXplorerBitmap(StringResources.GetString(38672));
        }
        return bitmap;
    }

    /// <summary>
    /// Dispatches on the runtime type of the item; the first matching test decides, and anything
    /// unmatched falls through to GetMapItemImage.
    /// </summary>
    public static Image GetItemImage(object mapItem)
    {
        if (mapItem is LanraVia.Db.Categorie)
        {
            return GetDatatypeStateImage(DbItemState.Normal, (mapItem as LanraVia.Db.Categorie).Datatype);
        }
        if (mapItem is LanraVia.Db.FileItem)
        {
            return GetCachedItemImage(DbItemState.Normal, mapItem, null);
        }
        // Tested before the general Route branch below, so routes with flag bit 4096 set get a
        // fixed icon instead of a style-drawn one; placed after that branch it would never be
        // reached.
        if (mapItem is LanraVia.Db.Route && LanraVia.HelperX.IsFlagSet(((LanraVia.Db.IMark)mapItem).Flags, 4096))
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38698));
        }
        if (mapItem is LanraVia.Db.Waypoint || mapItem is LanraVia.Db.Route || mapItem is LanraVia.Db.Track)
        {
            // Drawn from the item's own mark style at size 16 rather than from a named icon, so
            // the grid shows each item's colour and symbol.
            return QvxApp.StyleFactory.GetBitmap(mapItem as LanraVia.Db.IMarkStyle, 16f, "");
        }
        if (mapItem is LanraVia.Db.Photo)
        {
            // Photos show a thumbnail whose size comes from the photo settings.
            return MeltaLia.HelperPhotos.LoadThumb(mapItem as LanraVia.Db.Photo, QvxApp.Settings.PhotoSettings.ListThumbnailSize);
        }
        if (mapItem is LanraVia.Db.RouteWaypoint)
        {
            return QvxApp.StyleFactory.GetBitmap(mapItem as LanraVia.Db.IMarkStyle, 16f, "");
        }
        if (mapItem is LanraVia.Gps.IGpsDataProvider)
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(25322));
        }
        // Everything not handled above gets a type-based icon in the normal state.
        return GetMapItemImage(DbItemState.Normal, mapItem);
    }

    public static Image GetMapItemImage(DbItemState state, object item)
    {
        if (item is LanraVia.Db.MapItem)
        {
            // Tests run in order and the first match wins, so a map item that is both a DEM and a
            // POI shows the DEM icon.
            if ((item as LanraVia.Db.MapItem).IsQmv)
            {
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38718));
            }
            if (LanraVia.Dems.DemTools.IsDem((LanraVia.Db.IMark)item))
            {
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38742));
            }
            if (LanraVia.Pois.PoiManager.IsPoi((LanraVia.Db.IMark)item))
            {
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38766));
            }
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38790));
        }
        if (item is LanraVia.Db.Waypoint)
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38814));
        }
        if (item is LanraVia.Db.Route)
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38836));
        }
        if (item is LanraVia.Db.Track)
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38864));
        }
        if (item is LanraVia.Db.Drawing)
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38892));
        }
        if (item is LanraVia.Db.Project)
        {
            return IconFactory.GetXplorerBitmap(StringResources.GetString(38924));
        }
        return IconFactory.GetXplorerBitmap(StringResources.GetString(38956));
    }

    /// <summary>
    /// Maps a single datatype value to the same icons GetMapItemImage uses, so value 2 gives the
    /// Waypoint icon and 64 the plain MapItem icon; 2 and 8388608 share one icon, and any unlisted
    /// value, including combined flags such as 6, takes the default.
    /// </summary>
    public static Image GetDatatypeImage(LanraVia.Db.EnumsConsts.eDatatypes dt)
    {
        switch (dt)
        {
            case (LanraVia.Db.EnumsConsts.eDatatypes)2:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38814));
            case (LanraVia.Db.EnumsConsts.eDatatypes)4:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38836));
            case (LanraVia.Db.EnumsConsts.eDatatypes)16:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38864));
            case (LanraVia.Db.EnumsConsts.eDatatypes)64:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38790));
            case (LanraVia.Db.EnumsConsts.eDatatypes)4096:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38892));
            case (LanraVia.Db.EnumsConsts.eDatatypes)32768:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38924));
            case (LanraVia.Db.EnumsConsts.eDatatypes)8388608:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38814));
            case (LanraVia.Db.EnumsConsts.eDatatypes)33554432:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38970));
            default:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38956));
        }
    }

    /// <summary>
    /// Uses a separate icon set from GetDatatypeImage; values 0, 1 and 3 and every unlisted value
    /// all resolve to the same icon.
    /// </summary>
    public static Image GetDatatypeStateImage(DbItemState state, LanraVia.Db.EnumsConsts.eDatatypes datatype)
    {
        switch (datatype)
        {
            case (LanraVia.Db.EnumsConsts.eDatatypes)0:
            case (LanraVia.Db.EnumsConsts.eDatatypes)1:
            case (LanraVia.Db.EnumsConsts.eDatatypes)3:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39238));
            case (LanraVia.Db.EnumsConsts.eDatatypes)2:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39022));
            case (LanraVia.Db.EnumsConsts.eDatatypes)4:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39044));
            case (LanraVia.Db.EnumsConsts.eDatatypes)16:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39072));
            case (LanraVia.Db.EnumsConsts.eDatatypes)64:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(38998));
            case (LanraVia.Db.EnumsConsts.eDatatypes)32768:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39100));
            case (LanraVia.Db.EnumsConsts.eDatatypes)4096:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39132));
            case (LanraVia.Db.EnumsConsts.eDatatypes)33554432:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39164));
            case (LanraVia.Db.EnumsConsts.eDatatypes)8388608:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39192));
            default:
                return IconFactory.GetXplorerBitmap(StringResources.GetString(39238));
        }
    }

    /// <summary>
    /// The icon name is base name, then read-only suffix, then state suffix, and the finished
    /// bitmap is cached under that name plus the overlay name.
    /// </summary>
    public static Image GetCachedItemImage(DbItemState state, object item, object overlay)
    {
        LanraVia.Db.FileItem fileItem = item as LanraVia.Db.FileItem;
        string baseName;
        // GpsDevice is tested before FolderItem, so a type matching both gets the device icon.
        if (item is LanraVia.Db.GpsDevice)
        {
            baseName = StringResources.GetString(25322);
        }
        else if (item is LanraVia.Db.FolderItem)
        {
            baseName = StringResources.GetString(39264);
        }
        else
        {
            baseName = StringResources.GetString(31936);
        }

        string readOnlySuffix = "";
        if (fileItem.Properties != null && fileItem.Properties.ReadOnly)
        {
            readOnlySuffix = StringResources.GetString(39280);
        }

        string stateSuffix = string.Empty;
        // An error icon replaces the read-only variant, so the read-only part is cleared: a
        // read-only folder in Error gives base plus error suffix, while in Open it gives base plus
        // read-only plus open suffixes.
        if (state == DbItemState.Error)
        {
            stateSuffix = StringResources.GetString(39302);
            readOnlySuffix = "";
        }
        else if (state == DbItemState.Open)
        {
            stateSuffix = StringResources.GetString(39318);
        }

        string iconName = baseName + readOnlySuffix + stateSuffix;
        // Putting the overlay in the key caches the plain icon and each overlaid version
        // separately; a null overlay adds nothing, so the key is just the icon name.
        string key = iconName + (string)overlay;
        if (_cache.ContainsKey(key))
        {
            return _cache[key];
        }

        Bitmap bitmap = IconFactory.GetXplorerBitmap(iconName);
        // Without an overlay the raw bitmap is stored; with one, only the merged result is stored
        // under the combined key.
        if (string.IsNullOrEmpty((string)overlay))
        {
            _cache.AddItem(key, bitmap);
        }
        else
        {
            Bitmap overlayBitmap = IconFactory.GetXplorerBitmap(overlay);
            Bitmap merged = QvxApp.StyleFactory.MergeIconOnImage(bitmap, overlayBitmap);
            _cache.AddItem(key, merged);
        }
        // Reads back from the cache so the first call and later calls return the same stored
        // image.
        return _cache[key];
    }

    public static Image GetConnectionImage(DbItemState state, object item)
    {
        LanraVia.Db.Connection connection = item as LanraVia.Db.Connection;
        string baseName = string.Empty;
        // Types 20 and 0 are tested first, then the cloud or FTP check; if none matches, baseName
        // stays empty and the name is only the state suffix.
        if (connection.Connectiontype == (LanraVia.Db.ConnectionType)20)
        {
            baseName = StringResources.GetString(36118);
        }
        else if (connection.Connectiontype == (LanraVia.Db.ConnectionType)0)
        {
            baseName = StringResources.GetString(39332);
        }
        else if (connection.IsCloudOrFtp)
        {
            baseName = StringResources.GetString(39368);
        }

        string stateSuffix = string.Empty;
        // Unlike GetCachedItemImage there is no read-only part and no caching, so every call asks
        // IconFactory for base plus state suffix.
        if (state == DbItemState.Error)
        {
            stateSuffix = StringResources.GetString(39302);
        }
        else if (state == DbItemState.Open)
        {
            stateSuffix = StringResources.GetString(39318);
        }
        return IconFactory.GetXplorerBitmap(baseName + stateSuffix);
    }
}
