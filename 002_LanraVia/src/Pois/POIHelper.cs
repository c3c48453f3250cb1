/*
 * Turns render-theme styles and POI tags into icon bytes. Results are held in two static caches
 * that are shared by all callers for the life of the process.
 */
using LanraVia.Qmv;
using System;
using System.Collections.Generic;

namespace LanraVia.Pois {
    public class PoiHelper {
        static ObjectCache<string, byte[]> _listIconCache;
        static ObjectCache<string, byte[]> _overrideIconCache;

        static PoiHelper() {
            _listIconCache = new ObjectCache<string, byte[]>();
            _overrideIconCache = new ObjectCache<string, byte[]>();
        }
        //in Memory caching of listicon here
        
        public static byte[] GetListIconAsByteArray(string iconname, RenderThemeEx rendertheme, int size = 16) {
            // The key joins icon name, theme name and size, e.g. "fuel#T#16". Size only separates
            // cache entries and is not used to scale the image.
            var key = iconname + "#" + rendertheme.Name + "#" + size.ToString();
            byte[] byteImage;
            if (_listIconCache.TryGetValue(key, out byteImage))
                return byteImage;
            var style = rendertheme.MapsforgeGetStyle(iconname, null);
            if (style == null)
                return null;

            if (!style.HasNodeStyles)
                return null;

            // Misses and styles without a POI node are not cached, so they are looked up again on
            // each call.
            foreach (var s in style.Styles) {
                //return the first image node style found.
                if (s.IsPoi) {
                    _listIconCache.AddItem(key, s.Image);
                    return s.Image;
                }
            }
            return null;
        }

        /// <summary>
        /// When poiinfo contains "amenity=fuel", returns a fixed resource image loaded once into
        /// the override cache and raises draworder by one. Otherwise, or if that branch throws, it
        /// returns style.Image.
        /// </summary>
        public static  byte[] OverrideIcon(string poiinfo, SingleStyle style,ref int draworder) {
            try {
                if (poiinfo.Contains("amenity=fuel")) {
                    string name = "qvb/" + "windowsresources\\" + "0000591507.png";
                    if (!_overrideIconCache.ContainsKey(name))
                        _overrideIconCache.TryAdd(name, HelperX.ReadImageFromResource(name));
                    draworder = draworder + 1;
                    return _overrideIconCache.GetItem(name);
                }
            } catch (Exception ) { }


            return style.Image;
        }
    }
}
