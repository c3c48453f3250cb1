using System;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Db.Style;
using LanraVia.Maps.Projection;
using InternalLayer = LanraVia.Db.EnumsConsts.InternalLayer;

namespace SylaNor.Maps
{
   /// <summary>
   /// Contains standard markers and map layers.
   /// </summary>
   public class StandardMaps
   {
      #region Standard markers
      /// <summary>
      /// Source or destination of an active route <br/>
      /// Cannot be edited.
      /// </summary>
      public static WaypointEx HighlightMarkInMap
      {
         get
         {
            // Each access builds a new Waypoint, so callers get separate objects and changes to
            // one do not reach the others. The unchecked cast is needed because 0x82000000 is
            // above int.MaxValue; it is stored as -2113929216.
            var waypoint = new Waypoint { Name = "MarkerHighlight", Flags = unchecked((int) 0x82000000) };//BIT31|BIT25
            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.HighlightStyle, waypoint);
            // This is the only one of the three standard markers that is marked Hidden.
            return new WaypointEx(waypoint) {Hidden = true};
         }
      }

      /// <summary>
      /// Used while typing decimal coordinates<br/>
      /// Cannot be edited.
      /// </summary>
      public static WaypointEx CursorMarkInMap
      {
         get
         {
            // 0x88000000 is stored as the negative int -2013265920.
            var waypoint = new Waypoint { Name = "MarkerCursor", Flags = unchecked((int) 0x88000000) };//BIT31|BIT27
            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.CursorStyle, waypoint);
            return new WaypointEx(waypoint);
         }
      }

      /// <summary>
      /// Current location in the current route (routing must be on)<br/>
      /// The locations (polyline) of the last fix in the last route is updated in sync with this marker
      /// </summary>
      public static WaypointEx LocationMarkInMap
      {
         get
         {
            // The name comes from localized resources and follows the UI language, so identify
            // this marker by its Flags (0x84000000, stored as -2080374784), not by its name.
            var waypoint = new Waypoint { Name = LanraVia.Localization.AppResources.MyLocation, Flags = unchecked((int) 0x84000000) };//BIT31|BIT26
            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.MyLocationStyle, waypoint);
            return new WaypointEx(waypoint);
         }
      }
    #endregion

      #region Helper function using the Flags directly
      /// <summary>
      /// Several tests here use masks that differ from the Flags the marker getters above set, so
      /// check each mask against those values before changing either side.
      /// </summary>
      public static bool IsLocationMarkInMap(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x84000000)); } //BIT31|BIT26
      public static bool IsHighlightMarkInMap(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x80000000)); } //BIT31
      public static bool IsPinnedMarkInMap(IMark mark) { return !HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x82000000)); }// not BIT31|BIT25
      public static bool IsCursorMarkInMap(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x88000000)); }//BIT31|BIT27
      public static bool IsDestinationMarkInMap(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x84000000)); }//BIT31|BIT26
      public static bool IsSourceMarkInMap(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x90000000)); }//BIT31|BIT28
      public static bool IsTextMarkInMap(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0xC0000000)); }//BIT30|BIT31
      /// <summary>
      /// The InternalLayer value is used directly as the mask. DebugTileInfo and EmptyWorld store
      /// the same values in Flags, so this test matches those items.
      /// </summary>
      public static bool IsInternalLayer(IMark mark, InternalLayer layer) { return HelperX.IsFlagSet(mark.Flags, (int) layer); }
      /// <summary>
      /// The program's own layers and marks (BIT31 set); the user neither edits nor lists them.
      /// </summary>
      public static bool IsInternal(IMark mark) { return HelperX.IsFlagSet(mark.Flags, unchecked((int) 0x80000000)); }
      public static bool IsEmptyWorld(IMark mark) { return IsInternalLayer(mark, InternalLayer.BaseMapLayer); }
      public static bool IsDebugInfo(IMark mark) { return IsInternalLayer(mark, InternalLayer.DebugTileDataLayer); }
      /// <summary>
      /// Of the internal marks, the internal layers (their bit among BIT16..BIT23) are listed in the
      /// project manager; the markers are not.
      /// </summary>
      public static bool InternalIncludePm(IMark mark) { return IsInternal(mark) && (mark.Flags & 0x00FF0000) != 0; }
      #endregion

      /// <summary>
      /// cannot be edited
      /// </summary>
      public static IMarkEx DebugTileInfo
      {
         get
         {
            // Layer 10000 puts this drawing far above the layer numbers of the maps in this class
            // (0 and -10).
            var drawing = new Drawing
            {
               Name = InternalLayer.DebugTileDataLayer.ToString(),
               Flags = (int) InternalLayer.DebugTileDataLayer,
               Layer = 10000
            };
            return new DrawingEx(drawing);
         }
      }

      /// <summary>
      /// A map with no data (just background color in its area)
      /// </summary>
      public static IMarkEx EmptyWorld
      {
         get
         {
            // The area covers the whole globe, from -180 to 180 longitude and -90 to 90 latitude,
            // for zoom levels 1 to 21.
            var map = new MapItem { Name = InternalLayer.BaseMapLayer.ToString(), Url = "GarWin.mapv3", Flags = (int) InternalLayer.BaseMapLayer, Layer =0, 
                                    AreaEast = 180, AreaWest = -180, AreaNorth =90, AreaSouth = -90,
                                    MinZoomLevel = 1, MaxZoomLevel = 21, Calibration = CalibrationInfo.CreateDontNeedThis()  };
            // it doesn't need to be calibrated, and we set a dummy object so the program doesn't try to find it from the projection
            var mapEx = new MapEx(map) { ID = -1 };

            return mapEx;
         }
      }

      /// <summary>
      /// Maps Forge from OpenStreetMaps.org
      /// </summary>
      public static IMarkEx OpenStreetMapDeutsch
      {
         get
         {
            var markMap = new MapItem
            {
               Name = "OSM9 Deutsch",
               Url = "http://{0}.tile.osm.org/{3}/{1}/{2}.png",
               Params = "&lc=3082&AT=57EF1FA0314F59E3&DT=tA%3d%3c/%3d%2d%2d%3c%2f%3c%2b%2c%26%23%26%2e%25%26x%25%25t%26%2e%2a%24%25%2f%2a%24t%40%3bt%3b%3du%24%23%2b%2d%24%2b%3cu%3a%2a%2a%3c%25%3at%31%36%2b%2b%2b%31t%31%2d%3cuv%3a%2a%2a%3c%31%3bt%26%2a%3c%25%2e%24%3cut%2f%32%2c%26x%32%26%2e%25%26%23t%2c%2b%2b%24%30%3at%2d%31%2f%39%2b%2a%23%26t%39%33t%2b%3a%26%2a%2cut%26%23%26%26t%32%3a%2d%31xu%3b%35%3a%31xu%3d%32%3d%26xu%2a%2a%3a%26%24%40%26t%2b%2a%40%2b%2a%38%2b%26%3at%24%3a%26%2c%23%25%3at%3e%35%3c%31%3a%25%26t%39%2b%2d%24%2c%23%2b%25%2c%25%3b%2c%3a%2c%38%2b%26%3a%2e%2b%3at%37%2a%2b%2a%23t%31%36%2b%2b%2b%31t%31%31t%39%34%2c%25%39%35t%39%2b%2d%26%26%3ct%2c%3av%32%3a%31v%35%3c%31v%2a%3cuv%24%37v%3e%24%39t%2c%3a%2e%2b%3at%2e%37t%2a%2a%23%26t%2e%3av%3c%36%2e%3ct%2e%2e%26%36%2b%2a%23t%32%3a%2d%31v%2f%39%2d%2a%26%2b%26%3ctut%2f%32%2c%26x%32%26%35%3a%23%3by%3ct%36%39%26%2c%35%26x%2f%32%27t%39%2d%26%26%3c%26&AF=3081&flg=1&Lity=OSM22_OpenStreetMap.encf",
               AreaEast = 180, AreaWest = -180, AreaNorth =90, AreaSouth = -90, MinZoomLevel = 3, MaxZoomLevel = 19
            };
            return new MapEx(markMap);
         }
      }

      /// <summary>
      /// Google Satellite Tiles
      /// </summary>
      public static IMarkEx GoogleSat
      {
         get
         {
             // In the URL, {1} is x, {2} is y and {3} is zoom, as the query names show.
             // {memcacheKey} has the same name as the key in Params.
             var markMap = new MapItem
             {
                 Name = "GoogleSatellite",
                 Info = "Shortest Ways",
                 Url = "https://mt0.google.com/vt/lyrs=s&x={1}&y={2}&z={3}&t={memcacheKey}",
                 Params = "memcacheKey=3036528",
                 AreaEast = 180,
                 AreaWest = -180,
                 AreaNorth = 90,
                 AreaSouth = -90,
                 MinZoomLevel = 3,
                 MaxZoomLevel = 19
             };
            return new MapEx(markMap);
         }
      }

      /// <summary>
      /// WEBP example - it is hosted somewhere and may not work anymore
      /// </summary>
      public static IMarkEx TestMapBoxEgypt
      {
         get
         {
            // The URL puts the path in the order zoom/x/y.
            var markMap = new MapItem
            {
               Name = "Egypt",
               Url = "https://a.tiles.mapbox.com/v4/westelev.948fc75c/{3}/{1}/{2}.webp?access_token=pk.eyJ1Ijoid2VzdGVsZXYiLCJhIjoiaVA4bzAzRSJ9.9IRtl7o3sYpYGnSJoOpcjg",
               AreaEast = 180, 
               AreaWest = -180, 
               AreaNorth =90,
               AreaSouth = -90,
               MinZoomLevel = 3, 
               MaxZoomLevel = 13
            };
            return new MapEx(markMap);
         }
      }

      /// <summary>
      /// Vector test tiles for Namibia, Africa
      /// </summary>
      public static IMarkEx TestVecQmvNamibia_3D
      {
         get
         {
            // The area lies south of the equator, so both bounds are negative and North (-15) is
            // above South (-30). The box spans 20° of longitude and 15° of latitude.
            var markMap = new MapItem
            {
               Name = "Nambia Test",
               Url = "http://obrinix.de:65529/demo/{3}/{1}/{2}.qtile",  
               Layer = 0, 
               AreaEast = 30, 
               AreaWest = 10, 
               AreaNorth = -15, 
               AreaSouth = -30,
               MinZoomLevel = 3, 
               MaxZoomLevel = 19
            };
            return new MapEx(markMap);
         }
      }

      /// <summary>
      /// Vector test tiles for Namibia, Africa, on layer -10
      /// </summary>
      public static IMarkEx TestVecQmvNamibia_2D
      {
         get
         {
            // This map differs from the 3D one only in Layer (-10 instead of 0). The Name is the
            // same, so it cannot tell them apart.
            var markMap = new MapItem
            {
               Name = "Nambia Test",
               Url = "http://obrinix.de:65529/demo/{3}/{1}/{2}.qtile",  
               Layer = -10, 
               AreaEast = 30, 
               AreaWest = 10, 
               AreaNorth = -15, 
               AreaSouth = -30,
               MinZoomLevel = 3, 
               MaxZoomLevel = 19
            };
            return new MapEx(markMap);
         }
      }
   }
}
