using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Eto.Drawing;
using Imaging;
using LanraVia;
using BelviVo.Skia;

namespace BelviVo.UI.Icons
{
    /// <summary>
    /// Static helper that finds image resources embedded in this assembly by name fragment and
    /// loads them as Eto bitmaps or icons, rendering SVG toolbar images and caching explorer
    /// bitmaps.
    /// </summary>
    public class IconFactory
    {
        /// <summary>
        /// Explorer bitmaps keyed by the caller's name; an entry is added on first successful load
        /// and the same Bitmap instance is returned on later calls.
        /// </summary>
        private static Dictionary<string, Bitmap> _cacheXplorer;
        /// <summary>
        /// Manifest resource names filtered once at type load by four suffixes; every lookup below
        /// searches only this list and takes the first case-insensitive substring match.
        /// </summary>
        private static List<string> _resources;
        private static Assembly _assembly;
        private static Logging _collectingUsedPngs;

        static IconFactory()
        {
            Bootstrap.HvQyAz();
            _assembly = typeof(IconFactory).Assembly;
            _resources = (from n in _assembly.GetManifestResourceNames()
                where n.EndsWith(StringResources.aJl2(438)) ||
                      n.EndsWith(StringResources.aJl2(222358)) ||
                      n.EndsWith(StringResources.aJl2(222370)) ||
                      n.EndsWith(StringResources.aJl2(414))
                select n).ToList();
            _cacheXplorer = new Dictionary<string, Bitmap>();
        }

        /// <summary>
        /// Prefers an SVG toolbar resource and falls back to a PNG, returning null when neither
        /// name pattern matches.
        /// </summary>
        public static Bitmap GetToolbarBitmap(object obj, int size = 0, int resizeFactor = 2)
        {
            var name = (string)obj;
            var pathtoolbarsvg = StringResources.aJl2(31992);
            var path = _resources.Find(res => res.ContainsCaseInvariant(string.Format(pathtoolbarsvg, name)));
            if (string.IsNullOrEmpty(path))
            {
                var pathtoolbarpng = StringResources.aJl2(32010);
                path = _resources.Find(res => res.ContainsCaseInvariant(string.Format(pathtoolbarpng, name)));
                if (string.IsNullOrEmpty(path))
                    return null;
                else
                {
                    // Target height in physical pixels; for example, a setting of 16 with a DPI
                    // factor of 1.5 gives 24.
                    var iconSize = (int)(QvxApp.Settings.MainWindowLayout.ToolbarButtonImageSize * EtoHelper.ScreenDpiFactor);
                    var icon = LoadBitmap(path);
                    if (icon.Height != iconSize)
                    {
                        // Width keeps the aspect ratio: a 32x16 PNG scaled to height 24 gets width
                        // 32*24/16 = 48.
                        var width = (float)icon.Width * iconSize / icon.Height;
                        return new Bitmap(icon, (int)width, iconSize, ImageInterpolation.High);
                    }
                    else return icon;
                }
            }
            else
            {
                Stream io = null;
                try
                {
                    io = _assembly.GetManifestResourceStream(path);
                    // A size of 0 or less means the configured toolbar button size is used.
                    var sz = size > 0
                        ? size
                        : QvxApp.Settings.MainWindowLayout.ToolbarButtonImageSize;
                    // On scaled screens the size is DPI-scaled, truncated, then multiplied by
                    // resizeFactor: 16 at factor 1.5 with the default factor of 2 gives 24*2 = 48.
                    // At a factor of exactly 1 the size is left unchanged.
                    if (EtoHelper.ScreenDpiFactor != 1f)
                        sz = (int)(sz * EtoHelper.ScreenDpiFactor) * resizeFactor;

                    // ReSharper disable once AssignNullToNotNullAttribute
                    return (Bitmap)SkiaConversions.RenderSvgToBitmap(io, sz);
                }
                finally
                {
                    // The stream is disposed whether or not rendering throws.
                    io?.Dispose();
                }
            }
        }

        public static Bitmap GetXplorerBitmap(object obj)
        {
            var name = (string)obj;
            // A cache hit skips the resource search; a name with no matching resource returns null
            // and is not cached, so it is searched again next time.
            if (_cacheXplorer.ContainsKey(name))
                return _cacheXplorer[name];

            var pathxplorerbitmaps = StringResources.aJl2(32028);
            var path = _resources.Find(res => res.ContainsCaseInvariant(string.Format(pathxplorerbitmaps, name)));
            if (string.IsNullOrEmpty(path))
                return null;

            var icon = LoadBitmap(path);
            // The bitmap's ID is set to the requested name before it is stored.
            icon.ID = name;
            _cacheXplorer.Add(name, icon);
            return icon;
        }

        public static Icon GetIcon(object obj)
        {
            var name = (string)obj;
            // The name itself is the search fragment, with no path pattern, so the first resource
            // containing it anywhere is loaded.
            return LoadIcon(_resources.Find(res => res.ContainsCaseInvariant(name)));
        }

        public static Bitmap GetBitmap(object obj, int size = 0)
        {
            var name = (string)obj;
            var path = _resources.Find(res => res.ContainsCaseInvariant(name));
            var icon = LoadBitmap(path);
            // A size of 0 or below returns the bitmap at its stored size; otherwise it is
            // stretched to a size-by-size square.
            if (size <= 0) 
                return icon;
            // resize icon
            return new Bitmap(icon, size, size, ImageInterpolation.High);
        }

        /// <summary>
        /// Load failures are swallowed: the assembly's resources are printed via HelperX and null
        /// is returned.
        /// </summary>
        private static Bitmap LoadBitmap(object resourceobj)
        {
            try
            {
                return Bitmap.FromResource((string)resourceobj);
            } catch (Exception)
            {
                PrintResources();
                return null;
            }
        }

        /// <summary>
        /// Same failure handling as LoadBitmap, but for icons.
        /// </summary>
        private static Icon LoadIcon(object resourceobj)
        {
            Icon icon = null;

            try
            {
                icon = Icon.FromResource((string)resourceobj);
            }
            catch (Exception)
            {
                PrintResources();
                icon = null;
            }
            return icon;
        }

        private static void PrintResources()
        {
            HelperX.PrintAllResources(typeof(IconFactory).Assembly);
        }

        /// <summary>
        /// All members are static; creating an instance only repeats the Bootstrap call.
        /// </summary>
        public IconFactory()
        {
            Bootstrap.HvQyAz();
        }
    }
}
