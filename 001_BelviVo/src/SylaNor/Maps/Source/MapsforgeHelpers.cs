/*
 * Helpers that connect Mapsforge map files and render themes to the app's map items, marker icons
 * and POI drawing. Import reads a map file's bounds and zoom range into a MapItem. GetStyleForTags
 * chooses an icon style and a label style for a tag list, and both GetMarkIcon and RenderPoi are
 * built on it. GetMarkIcon keeps bitmaps in a static cache, while RenderPoi can skip POIs already
 * recorded in a cache supplied by the caller. Most parameters are typed object and cast inside, so
 * an argument of the wrong type throws a cast exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using MapsforgeSharp.Core.Model;
using MapsforgeSharp.Reader;
using MapsforgeSharp.Core.Datastore;
using Eto.Drawing;
using LanraVia;
using LanraVia.Qmv;
using LanraVia.Db;
using SylaNor.Maps.World;
using LanraVia.Geo;
using LanraVia.Db.Style;
using BelviVo.Renderthemes;
using BelviVo.UI;

namespace SylaNor.Maps.Source
{
    public class MapsforgeHelpers
    {
        /// <summary>
        /// Shared by all callers; the key combines the tag string, the theme name and the marker
        /// size, so each combination gets its own entry.
        /// </summary>
        static ObjectCache<string, Image> _listIconCache = new ObjectCache<string, Image>();
        #region renderthemes

        [Obsolete("use InitRenderTheme(MapItem)")]
        public static RenderThemeEx GetRenderThemeLegacy(object i_RenderTheme, out string renderTheme)
        {
            renderTheme = "";
            return null;
        }

        public static RenderThemeEx ToRenderTheme(object i_RenderTheme)
        {
            return (RenderThemeEx)RenderThemeFactory.GetMapItemRenderTheme((MapItem)i_RenderTheme);
        }
        #endregion

        public static MapItem Import(object mapfile)
        {
            using (var fs = System.IO.File.OpenRead((string)mapfile))
            {
                var mapFile = new MapsforgeSharp.Reader.MapFile(fs);
                var bb = mapFile.BoundingBox;
                var mapitem = new MapItem()
                {
                    AreaNorth = bb.MaxLatitude,
                    AreaEast = bb.MaxLongitude,
                    AreaSouth = bb.MinLatitude,
                    AreaWest = bb.MinLongitude,
                    MaxZoomLevel = mapFile.MapFileInfo.ZoomLevelMax,
                    MinZoomLevel = mapFile.MapFileInfo.ZoomLevelMin > 2 ? mapFile.MapFileInfo.ZoomLevelMin : 3,
                    Name = System.IO.Path.GetFileNameWithoutExtension((string)mapfile).ToProperCase(true),
                    Info = mapFile.MapFileInfo.Comment,
                    Url = (string)mapfile,
                    Vecmapsettings = new VecmapSettings()
                };
                // The MapItem holds only values read from the file and its path, so the file can
                // be closed before returning.
                mapFile.Close();
                return mapitem;
            }
        }

        public static void GetStyleForTags(IList<Tag> tags, object rendertheme, out SingleStyle style, out SingleStyle style2, out string label, float zoom = 0)
        {
            {
                RenderThemeEx renderthemeex = (RenderThemeEx) rendertheme;
                // Only tags whose key the theme knows are kept, and their KeyValue strings are
                // joined with "#"; two known tags give "A#B".
                string keyvaluetags = string.Join("#", tags.Where(t => renderthemeex.MapsforgeAllKeys.Contains(t.Key)).Select(t => t.KeyValue));
                var style_ = renderthemeex.MapsforgeGetStyle(keyvaluetags, "node");
                style = null;
                style2 = null;
                label = string.Empty;
                if (style_ == null || style_.HasNodeStyles == false)
                    return;
                foreach (var s in style_.Styles)
                {
                    // The zero limits are overwritten on the style object itself, so an unset
                    // range becomes 16 to 32 for every later caller that gets the same style.
                    if (s.MinZoom == 0)
                        s.MinZoom = 16;
                    if (s.MaxZoom == 0)
                        s.MaxZoom = 32;
                    // A zoom of 0 turns the range check off, and GetMarkIcon relies on that.
                    if (zoom != 0 && HelperX.IsBetween(zoom, s.MinZoom, s.MaxZoom) == false)
                        continue;
                    if (s.IsPoi)
                    {
                        // A later matching POI style replaces an earlier one, so the last match
                        // wins; the same holds for the label.
                        style = s;
                        continue;
                    }
                    if (s.IsLabel)
                    {
                        // Label and style2 are set together, and only for a non-empty value of
                        // the style's key.
                        var labelValue = tags.FirstOrDefault(t => t.Key == s.K)?.Value;
                        if (!string.IsNullOrEmpty(labelValue))
                        {
                            label = labelValue;
                            style2 = s;
                        }
                    }
                }
            }
        }

        public static IList<Tag> SplitTags(object tagsStr)
        {
            // Splits on newlines, carriage returns and commas, and drops parts without '=':
            // "a=1,b\nc=2" yields tags for "a=1" and "c=2".
            var foo = ((string)tagsStr).Split(new[] { '\n', '\r', ',' }, StringSplitOptions.RemoveEmptyEntries);
            IEnumerable<string> SSS = foo.Where(t => t.Contains('='));
            return SSS.Select(t => new Tag(t)).ToList();
        }

        public static string GetNameTag(object tags, string value = "name")
        {
            return "";

        }

        public static Image GetMarkIcon(object tags, object renderTheme, int markerSize = 16)
        {

            var cachestring = (string)tags + "_" + ((RenderThemeEx)renderTheme).Name + "_" + markerSize.ToString();
            if (_listIconCache.TryGetValue(cachestring, out var img))
            {
                return img;
            }

            Bitmap fet = null;
            // A string with no '=' cannot hold a tag, so it skips the style lookup and gets the
            // fallback marker.
            if (((string)tags).Contains("="))
            {
                GetStyleForTags(SplitTags(tags), renderTheme, out var style, out var _, out _, 0);
                var im = style?.Image;
                if (im != null)
                {
                    fet = EtoHelper.CreateBitmap(style.Image, style.ImageSrc, markerSize);
                }
            }

            if (fet == null)
            {
                // Fallback used when the theme has no icon for these tags.
                var markstyle = new MarkStyle() { Symbol = "target" };
                fet = BelviVo.QvxApp.StyleFactory.GetBitmap(markstyle, markerSize, "");
            }

            // Only a non-null bitmap is cached, so a failed lookup is tried again on the next
            // call.
            if (fet != null)
            {
                _listIconCache.AddItem(cachestring, fet);
            }

            return fet;
        }

        public static bool RenderPoi(object poi, float zoom, float poiFactor, float fontFactor, ObjectCache<int, bool> rendercache, object renderTheme, object mapControl, object areaMarksRendererWorld, object info)
        {
            var key = 0;
            if (rendercache != null)
            {
                // The POI's hash code serves as its identity, so any two POIs with equal hashes
                // count as the same one.
                key = poi.GetHashCode();
                if (rendercache.ContainsKey(key))
                {
                    // A cached POI reports true, just as a freshly rendered one does.
                    return true;
                }
            }
            var pointOfInterest = (PointOfInterest)poi;
            GetStyleForTags(pointOfInterest.Tags, renderTheme, out var style, out var style2_description, out var label, zoom);
            // A POI is drawn if it has an icon style or a label style.
            if (style != null || style2_description != null)
            {
                var latlng = new Coordinate(pointOfInterest.Position.Latitude, pointOfInterest.Position.Longitude);
                var location = ((IMapControlQvx1)mapControl).WorldShape.Project4326(latlng);
                ((MapmarksRendererWorld)areaMarksRendererWorld).AddSingleStylePoi(style, style2_description, label, latlng, location, poiFactor, fontFactor, (string)info, "", true, 0L);
                // Only POIs that were drawn are cached, so one skipped at this zoom is checked
                // again on later calls.
                rendercache?.AddItem(key, true);
                return true;
            }
            return false;

        }
    }
}
