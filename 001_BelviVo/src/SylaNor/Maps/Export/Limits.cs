using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Db;

namespace SylaNor.Maps.Export
{
    /// <summary>
    /// Max sizes for map export.
    /// </summary>
    public class Limits
    {
        #region Limits Presets
        /// <summary>
        /// Offline map limits.
        /// </summary>
        public static Limits QbrLimits;

        /// <summary>
        /// Online map limits.
        /// </summary>
        public static Limits WebtileLimits;

        /// <summary>
        /// Fallback limit.
        /// </summary>
        public static Limits DefaultLimits;
        #endregion
        
        /// <summary>
        /// Gets the limits for a given offline map module.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Limits ForModule(object moduleId)
        {
            Limits limits;
            limits = QbrLimits;
            limits.Copyright = Imaging.StringResources.GetString(148174);
            return limits;
        }

        /// <summary>
        /// Gets a message telling user what's wrong with the limits, or an empty string if there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryValidate(object parameter, out string message)
        {
            Limits limits;
            // Message stays empty on every path except the short-key failure, so false with an
            // empty message means no limits were found.
            message = string.Empty;
            if (parameter == null)
            {
                limits = null;
            }
            else
            {
                // Assumes parameter is a MapExportParameter; a null Prepare or a null Limits both
                // leave limits null.
                Preparation prepare = ((MapExportParameter)parameter).Prepare;
                limits = prepare != null ? prepare.Limits : null;
            }

            if (limits == null)
            {
                return false;
            }

            // Only limits with NeedQmzKey set require a key, and the static constructor sets it
            // only on the QBR preset; all others pass without reading the key.
            if (!limits.NeedQmzKey)
            {
                return true;
            }

            string key = ((MapExportParameter)parameter).QmzKey;
            // The key needs at least five characters: "abcd" fails with the resource message,
            // while "abcde" passes.
            if (string.IsNullOrEmpty(key) || key.Length < 5)
            {
                message = Imaging.StringResources.GetString(148214);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets limits that are general to a list of map layers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Limits SelectForItems(List<Imaging.IMapLayer> layers)
        {
            List<Limits> candidates;
            Limits result;
            // Only visible layers whose mark is a MapItem contribute; hidden layers and other mark
            // types are skipped.
            var visibleMaps = from l in layers where l.MarkEx.Mark is MapItem && l.Visible select l;
            // Seeding with DefaultLimits guarantees one candidate, so FirstOrDefault below never
            // yields null, even for an empty layer list.
            candidates = (new List<Limits>{ DefaultLimits }).ToList();
            foreach (var l in visibleMaps.ToList())
            {
                var item = l.MarkEx.Mark as MapItem;
                string moduleId;
                moduleId = item.GetModuleId();
                // A module id takes precedence and skips the online check; a map with neither a
                // module id nor IsOnlineMap adds no candidate.
                if (!string.IsNullOrEmpty(moduleId))
                {
                    candidates.Add(ForModule(moduleId));
                    continue;
                }

                if (item.IsOnlineMap)
                {
                    candidates.Add(WebtileLimits);
                }
            }

            // Ascending Priority picks the strictest preset. For example, an online map plus a
            // module map gives Default (10000), Webtile (2) and Qbr (1), so Qbr is returned.
            var ordered = from l in candidates orderby l.Priority select l;
            result = ordered.FirstOrDefault();
            // In admin testing mode the computed choice is discarded and the unbounded fallback is
            // returned.
            if (LanraVia.PlatformDependant.IsAdminTesting)
            {
                return DefaultLimits;
            }

            return result;
        }

        #region Properties
        /// <summary>
        /// Gets maximum number of map tiles for selected zoom.
        /// </summary>
        /// <remarks>Does not include tile overlap.</remarks>
        public int MaxTiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                long tiles;
                {
                    // A 256 by 256 tile is 65,536 pixels, and integer division drops partial
                    // tiles. The QBR budget of 100,000,000 gives 1,525 tiles, and the webtile
                    // budget of 400,000,000 gives 6,103.
                    tiles = MaxPixels / (256*256);
                    // The fallback's long.MaxValue budget gives about 1.4e14 tiles, which is
                    // clamped to Int32.MaxValue instead of overflowing the cast.
                    if (tiles > Int32.MaxValue)
                    {
                        return Int32.MaxValue;
                    }

                    return (int)tiles;
                }
            }
        }

        /// <summary>
        /// Gets maximum allowed size for export.
        /// </summary>
        public long MaxPixels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return maxPixels;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {                            
                maxPixels = value;
            }
        }

        /// <summary>
        /// Stored as a long because the fallback preset uses long.MaxValue.
        /// </summary>
        private long maxPixels;

        /// <summary>
        /// Gets max number of pages for export.
        /// </summary>
        public int MaxPages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return maxPages;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {                            
                maxPages = value;
            }
        }

        /// <summary>
        /// Set to 30 by the constructor; no preset changes it.
        /// </summary>
        private int maxPages;

        /// <summary>
        /// Gets limits priority (lowest wins).
        /// </summary>
        public int Priority
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return priority;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {                            
                priority = value;
            }
        }

        /// <summary>
        /// Compared in SelectForItems; the presets use 1, 2 and 10000.
        /// </summary>
        private int priority;

        /// <summary>
        /// Gets name of this map.
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {                            
                name = value;
            }
        }

        private string name;

        /// <summary>
        /// Gets copyright of the current map.
        /// </summary>
        public string Copyright
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return copyright;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {                            
                copyright = value;
            }
        }

        /// <summary>
        /// The static constructor sets this only for the webtile preset. The QBR preset gets it on
        /// each ForModule call, and the fallback keeps null.
        /// </summary>
        private string copyright;

        /// <summary>
        /// Gets a value indicating whether a QMZ key is required for this export.
        /// </summary>
        public bool NeedQmzKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return needQmzKey;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {                            
                needQmzKey = value;
            }
        }

        private bool needQmzKey;
        #endregion

        /// <summary>
        /// Returns string describing max output size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The resource string is the format. Its three arguments are the name, the pixel
            // budget formatted by Units.FormatSizeMem in kByte units, and the page count.
            return string.Format(Imaging.StringResources.GetString(148304), Name, Units.FormatSizeMem(MaxPixels, Units.eSizeUnit.kByte, false), MaxPages);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Limits()
        {
            {
                {
                    Limits webtile;
                    // Presets are built once, when the type is first used. Each one goes through
                    // the instance constructor and so starts with 30 pages.
                    webtile = new Limits();
                    webtile.MaxPixels = 400000000;
                    webtile.Priority = 2;
                    webtile.Name = Imaging.StringResources.GetString(148388);
                    webtile.Copyright = Imaging.StringResources.GetString(148418);
                    WebtileLimits = webtile;
                    Limits qbr;
                    qbr = new Limits();
                    qbr.MaxPixels = 100000000;
                    qbr.Priority = 1;
                    qbr.Name = Imaging.StringResources.GetString(148366);
                    // This is the only preset requiring a key, which TryValidate enforces.
                    qbr.NeedQmzKey = true;
                    QbrLimits = qbr;
                    Limits fallback;
                    fallback = new Limits();
                    // long.MaxValue makes the fallback effectively unbounded, and its priority of
                    // 10000 makes it lose to either other preset.
                    fallback.MaxPixels = long.MaxValue;
                    fallback.Priority = 10000;
                    fallback.Name = Imaging.StringResources.GetString(148456);
                    DefaultLimits = fallback;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Limits()
        {
            // Default page cap for every instance; the private setter leaves this class as the
            // only place it can change.
            maxPages = 30;
        }
    }
}
