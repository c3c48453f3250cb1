/*
 * Defines a render theme record with name, icon bytes and XML text, and a settings object for
 * vector map rendering. The settings constructor fills defaults, HasAnyTransparency combines two
 * transparency options, and GetMaxPoiWayCounts turns the level of detail into limits on POI and
 * way counts.
 */
using System.Collections.Generic;

namespace LanraVia.Qmv
{
    public class RenderTheme
    {
        /// <summary>The table of the render themes in a vector map database (VectorMap).</summary>
        public const string RenderThemesTablename = "RenderThemes";

		public RenderTheme()
		{
		}

		public string Name { get; set; }
		public byte[] Icons { get; set; }
		public string Xml { get; set; }

	}

    public class VecmapSettings
    {
		/// <summary>
		/// Defaults are medium detail, every render flag except RenderAreasWhenOverlay on, scale
		/// factors of 1, no zoom offsets, an empty theme name and an empty category list; members
		/// not set here, such as LineTransparency and DemShaderType, keep their type defaults.
		/// </summary>
		public VecmapSettings()
		{
            LevelOfDetail = eLevelOfDetail.Medium;
            RenderMapsforgeInternalPois = true;
            RenderPoisAsMapmarks = true;
            RenderPois = true;
            RenderRoads = true;
            RenderAreas = true;
            RenderTiles = true;
            HillShadeSunAngle = 337;
            HillShadeZFactor = 2f;

            LineFactor = 1f;
            IconFactor = 1f;
            FontFactor = 1f;
            ZoomOffset = 0;
            ZoomOffsetPois = 0;
            RenderTheme = string.Empty;
            AreaTransparency = 0f;
            // Starts as an empty list rather than null, so callers can add categories right away.
            VisiblePoiCategories = new List<string>();
            PoiGroupsVisible = 1;
		}
        public float LineFactor { get; set; }
        public float IconFactor { get; set; }
        public float FontFactor { get; set; }
        public float AreaTransparency { get; set; }
        public float LineTransparency { get; set; }
        public bool NoUnicodeChars { get; set; }

        /// <summary>
        /// LineTransparency does not count here; only a nonzero AreaTransparency or enabled color
        /// replacement makes this true.
        /// </summary>
        public bool HasAnyTransparency
        {
            get
            {
                return AreaTransparency != 0f || DoReplaceColorTransparent;
            }
        }
        public int ReplaceColorTransparent { get; set; }
        public bool DoReplaceColorTransparent { get; set; }
        public int ZoomOffset { get; set; }
        public int ZoomOffsetPois { get; set; }

        public eLevelOfDetail LevelOfDetail { get; set; }
        /// <summary>
        /// Low, Medium and High each overwrite both limits, for example Medium gives 150 POIs and
        /// 2,500 ways; the 500 and 1,000,000 set first remain only for any other level value.
        /// </summary>
        public void GetMaxPoiWayCounts(out int maxpois, out int maxways)
        {
            maxpois = 500;
            maxways = 1000000;
            if (LevelOfDetail == eLevelOfDetail.Low)
            {
                maxpois = 100;
                maxways = 1000;
            }
            else
                if (LevelOfDetail == eLevelOfDetail.Medium)
                {
                    maxpois = 150;
                    maxways = 2500;
                }
                else
                    if (LevelOfDetail == eLevelOfDetail.High)
                    {
                        maxpois = 200;
                        maxways = 5000;
                    }
        }
        public int PoiGroupsVisible { get; set; }
        public bool RenderMapsforgeInternalPois { get; set; }
        public bool RenderAreasWhenOverlay { get; set; }
        public bool RenderPoisAsMapmarks { get; set; }
        public bool RenderPois { get; set; }
        public bool RenderRoads { get; set; }
        public bool RenderAreas { get; set; }
        public bool RenderTiles { get; set; }
        public List<string> VisiblePoiCategories { get; set; }
        public string RenderTheme { get; set; }
        public string IconsResourcePath { get; set; }
        public int DemShaderType { get; set; }
        public float HillShadeSunAngle { get; set; }
        public float HillShadeZFactor { get; set; }
	}
}
