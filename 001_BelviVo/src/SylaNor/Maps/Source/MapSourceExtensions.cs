using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Localization;
using LanraVia.Maps.Projection;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
namespace SylaNor.Maps.Source
{
    /// <summary>
    /// For qvX maps.
    /// </summary>
    public static class MapSourceExtensions
    {
        /// <summary>取得地圖檔案的本機路徑</summary>
        /// <param name="mapItem">標線</param>
        /// <param name="message">訊息</param>
        /// <returns>檔案路徑</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public static string ResolveMapFile(this object mapItem, out string message)
        {
            // The cast throws if the argument is not a MapItem. That throw happens before the try
            // block, so it is not turned into a message.
            var item = (MapItem)mapItem;
            message = string.Empty;
            // Online maps have no local file. They return an empty path with an empty message,
            // which callers can tell apart from a failed lookup.
            if (item.IsOnlineMap)
                return string.Empty;

            try
            {
                var path = Rootfolder.ToRealPath(item.Url);
                var dir = path;

                if (string.IsNullOrEmpty(dir))
                {
                    message = StringResources.aJl2(155956);
                    return string.Empty;
                }

                // Paths with this prefix are returned without checking that the file exists.
                if (dir.StartsWith(StringResources.aJl2(6436)))
                    return dir;

                // On Unix both separators map to '/', so "C:\maps\a.png" becomes "C//maps/a.png".
                // On Windows the path stays the same.
                if (!File.Exists(dir))
                    dir = path.Replace(':', Path.VolumeSeparatorChar).Replace('\\', Path.DirectorySeparatorChar);

                // Only a bare file name with no directory part is searched for under the home
                // folder.
                if (!File.Exists(dir) && string.IsNullOrEmpty(Path.GetDirectoryName(path)))
                {
                    var fileInfo = QvxApp.FileOperations.GetFiles(QvxApp.HomeDir, path, false, true).FirstOrDefault();
                    // No match leaves dir null. The checks below then treat it as a missing file
                    // and a missing folder.
                    dir = fileInfo?.LocalPathFile;
                }

                if (File.Exists(dir))
                    return dir;

                // The message tells apart a missing file in an existing folder from a missing
                // folder.
                var justDir = Path.GetDirectoryName(dir);
                if (Directory.Exists(justDir))
                    message = AppResources.MessageFileNotFound + StringResources.aJl2(15008) + item.Url;
                else
                    message = StringResources.aJl2(156040) + justDir;
            }
            catch (Exception e)
            {
                // Any failure becomes the message, and the method still returns an empty path.
                message = e.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Try to get the path of the map's source.
        /// </summary>
        /// <param name="mapItem">The map to use.</param>
        /// <param name="mapPath">The path of the map file.</param>
        /// <returns>If the map's source is available.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool TryGetMapSource(this object mapItem, out string mapPath)
        {
            mapPath = string.Empty;
            // Online and internal maps count as available but leave mapPath empty.
            if (mapItem == null)
                return false;

            var item = (MapItem)mapItem;
            if (item.IsOnlineMap)
                return true;

            if (StandardMaps.IsInternal((IMark)mapItem))
                return true;

            if (item.IsUrlFolder)
            {
                // For a folder URL, only the part before the first '{' must exist:
                // "D:\tiles\{z}\{x}" checks "D:\tiles\". Split always yields at least one element,
                // so folder URLs are decided here and never reach ResolveMapFile.
                var firstPart = item.Url.Split('{').FirstOrDefault();
                if (firstPart != null)
                    return Directory.Exists(firstPart);
            }

            return !string.IsNullOrEmpty(item.ResolveMapFile(out mapPath));
        }

        /// <summary>
        /// Check if the map is calibrated and otherwise try to apply the
        /// projection file and the worldfile.
        /// </summary>
        /// <param name="mapItem">The map which needs to be calibrated.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static void ApplyCalibration(this object mapItem)
        {
            try
            {
                var item = (MapItem)mapItem;
                // A map that is already calibrated is left as it is.
                if (!item.Calibration.IsCalibrated)
                {
                    // The projection is applied before the world-file points. An exception in
                    // either is swallowed, which keeps whatever was applied before it.
                    PrjReader.ApplyProjFromPrjFile(item);
                    Worldfile.ApplyCalPointsFromWorldfile(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get the ratio of height to width of the first area of the map source,
        /// rounded to two decimals. Returns 1 if the area is not in pixel units.
        /// </summary>
        /// <param name="mapSource">The active map source</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static double GetAspectRatio(this object mapSource)
        {
            if (mapSource == null)
                return 1;

            // First() throws when the source has no areas.
            var locationArea = ((IMapLayer)mapSource).GetAreas().First();
            // Example: an area 768 high and 1024 wide gives 0.75.
            var result = locationArea.Height / locationArea.Width;
            if (locationArea.Unit != eUnits.kUnitGooglePixels)
                return 1;

            return System.Math.Round(result, 2);
        }

        /// <summary>
        /// Returns whether the mapsource is an <see cref="EmptyWorld"/>
        /// </summary>
        /// <summary>
        /// Gibt zurück ob die MapSource eine <see cref="EmptyWorld"/> ist
        /// </summary>
        /// <param name="mapSource">Karte/Kachel.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool IsEmptyWorld(this object mapSource) => mapSource is EmptyWorld;

        /// <summary>Indicates whether the mapsource is a <see cref="DemShadingLayer"/></summary>
        /// <param name="mapSource">The map or tile</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool IsDemShadingLayer(this object mapSource) => mapSource is DemShadingLayer;

        /// <summary>Gets the first layer for which <see cref="HasBitmapDatatype"/> is true.</summary>
        /// <param name="list">The layer list.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static IMapLayer FindFirstLayer(this List<IMapLayer> list) => list.Find(l => l.HasBitmapDatatype());

        /// <summary>
        /// Returns true if the draw order of the mapsource is 0 and its mark is of datatype MapItem.
        /// </summary>
        /// <param name="mapSource">Karte/Kachel.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool HasBitmapDatatype(this object mapSource)
        {
            var layer = (IMapLayer)mapSource;
            // Only layers at draw order 0 qualify.
            if (layer.DrawOrder != 0)
                return false;

            return ((IMarkEx)layer.MarkEx).Datatype == EnumsConsts.eDatatypes.MapItem;
        }

        /// <summary>
        /// Returns true if the mapsource is a mercator tile source or a vectormap.
        /// </summary>
        /// <param name="mapSource">Karte/Kachel.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool IsVectorOrMercatorSource(this object mapSource) => mapSource is MercatorTileMapSource || mapSource is VectorMapSource;

        /// <summary>
        /// Sets the mouse-over state of the render objects of the map source,
        /// unless selected maps are highlighted or the map source is a drawing layer.
        /// </summary>
        /// <param name="mapSource">Karte/Kachel.</param>
        /// <param name="mouseIsInside">Whether the mouse is over the map.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static void SetMouseOverState(this object mapSource, bool mouseIsInside)
        {
            // While selected maps are highlighted, the mouse-over state is left untouched.
            if (QvxApp.Settings.Maps.PMHighlightSelectedInMap)
                return;

            if (mapSource is DrawingLayerVbo)
                return;

            var layer = (IMapLayer)mapSource;
            if (layer.RenderObjectScreen != null)
                layer.RenderObjectScreen.IsMouseOver = mouseIsInside;

            RenderObjectTools.SetMouseOver(layer.RenderObjectsWorld, mouseIsInside);
        }

        /// <summary>
        /// Kontrolliert die Elternschaft zu anderen Elementen
        /// </summary>
        /// <param name="child">Karte/Kachel.</param>
        /// <param name="parent">Kategorie oder Datei.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public static bool IsChildOfMark(this object child, object parent)
        {
            // Any parent other than a category or file is never a parent.
            if (!(parent is CatEx) && !(parent is FileEx))
                return false;

            return ((IMarkEx)((IMapLayer)child).MarkEx).IsChildOf(parent as IMarkEx);
        }

        /// <summary>
        /// Get the coordinate of the point on the correct side of the map.
        /// </summary>
        /// <param name="mapSource">Die Karte.</param>
        /// <param name="calPoint">The calibratin point to retrieve the coordinate</param>
        /// <returns>The Coordinate.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public static Coordinate PointToCoordinate(this object mapSource, object calPoint)
        {
            var layer = (IMapLayer)mapSource;
            var point = (CalibrationInfo.Point)calPoint;
            // Calibration Y counts down from the top of the bitmap, while pixel coordinates here
            // count up from the bottom. With a height of 1000, Y = 200 becomes 800.
            return layer.ProjectCoordinate(new Coordinate(layer.BitmapSizePixel.Height - point.Y.Value, point.X.Value, eUnits.kUnitGooglePixels));
        }

        /// <summary>
        /// Creates a <see cref="LocationArea"/> for the pixels of the map visible on the screen.
        /// </summary>
        /// <param name="mapSource">Die Karte.</param>
        /// <param name="rectBitmap">Position im Bitmap</param>
        /// <returns>An area.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public static LocationArea RectangleToLocationArea(this object mapSource, object rectBitmap)
        {
            // rectBitmap is passed on and must be a LocationArea.
            var rectangle = mapSource.ToScreenRectangle(rectBitmap);
            var height = ((IMapLayer)mapSource).BitmapSizePixel;
            // The top and bottom edges are flipped so that the smaller screen Top gives the larger
            // north value. With a height of 1000, Top 100 and Bottom 300 give north 900 and south
            // 700.
            var la = new LocationArea(
                height.Height - rectangle.Top,
                rectangle.Left,
                height.Height - rectangle.Bottom,
                rectangle.Right);
            la.Unit = eUnits.kUnitGooglePixels;
            return la;
        }

        /// <summary>
        /// Returns the screen pixel rectangle size that the bitmap will be rendered in. Note
        /// that the coordinate system is different for X and Y.  X grows to the right,
        /// Latitude grows towards the North pole, corresponding to decreasing bitmap
        /// pixels.  The reference point is the bottom left corner of the map.
        /// </summary>
        /// <param name="source">Die Karte.</param>
        /// <param name="locationArea">LocationArea</param>
        /// <returns>A <see cref="Rectangle"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public static Rectangle ToScreenRectangle(this object source, object locationArea)
        {
            var layer = (IMapLayer)source;
            var xPix = new float[8];
            var yPix = new float[8];

            // Eight points are sampled, the corners plus the edge midpoints, because a projected
            // edge need not be straight. Only their minimum and maximum matter, so the order of
            // the array slots does not.
            layer.ToPixel(((LocationArea)locationArea).NortCenter, out xPix[1], out yPix[1]);
            layer.ToPixel(((LocationArea)locationArea).Northeast, out xPix[2], out yPix[2]);
            layer.ToPixel(((LocationArea)locationArea).EastCenter, out xPix[3], out yPix[3]);
            layer.ToPixel(((LocationArea)locationArea).Southeast, out xPix[4], out yPix[4]);
            layer.ToPixel(((LocationArea)locationArea).SouthCenter, out xPix[5], out yPix[5]);
            layer.ToPixel(((LocationArea)locationArea).Southwest, out xPix[6], out yPix[6]);
            layer.ToPixel(((LocationArea)locationArea).WestCenter, out xPix[7], out yPix[7]);
            layer.ToPixel(((LocationArea)locationArea).Northwest, out xPix[0], out yPix[0]);

            // The bounds are truncated to int, and width and height are the spans between the
            // extreme samples.
            var left = (int)xPix.Min();
            var top = (int)yPix.Min();
            var right = (int)xPix.Max();
            var bot = (int)yPix.Max();
            return new Rectangle(left, top, right - left, bot - top);
        }

        /// <summary>
        /// Berechnet für den definierten Kartenbereich die Grenzwerte.
        /// </summary>
        /// <param name="mapSource">Die Karte.</param>
        /// <param name="locationArea">The area.</param>
        /// <returns>The Locationarea.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public static LocationArea ComputeBounds(this object mapSource, object locationArea)
        {
            var layer = (IMapLayer)mapSource;
            var area = (LocationArea)locationArea;
            // Areas not in pixel units are returned unchanged, as the same instance.
            if (area.Unit != eUnits.kUnitGooglePixels)
                return area;

            // Each edge's bound is taken from its two corners and its midpoint, the outermost of
            // the three, so a curved projected edge is still enclosed.
            var northwest = layer.ProjectCoordinate(area.Northwest);
            var southwest = layer.ProjectCoordinate(area.Southwest);
            var northeast = layer.ProjectCoordinate(area.Northeast);
            var southeast = layer.ProjectCoordinate(area.Southeast);
            var northCenter = layer.ProjectCoordinate(area.NortCenter);
            var southCenter = layer.ProjectCoordinate(area.SouthCenter);
            var westCenter = layer.ProjectCoordinate(area.WestCenter);
            var eastCenter = layer.ProjectCoordinate(area.EastCenter);

            var result = new LocationArea
            {
                North = new[] { northwest.Latitude, northeast.Latitude, northCenter.Latitude }.Max(),
                South = new[] { southwest.Latitude, southeast.Latitude, southCenter.Latitude }.Min(),
                West = new[] { northwest.Longitude, southwest.Longitude, westCenter.Longitude }.Min(),
                East = new[] { northeast.Longitude, southeast.Longitude, eastCenter.Longitude }.Max()
            };
            result.Unit = eUnits.eUnitsGeographic;
            // The result keeps the input's level, but its unit becomes geographic.
            result.Level = area.Level;
            return result;
        }

        /// <summary>
        /// The world position of a WGS84 (EPSG:4326) coordinate in the shape, before its offset is
        /// taken off (as the map marks keep their places).
        /// </summary>
        public static OpenTK.Vector3 Project4326(this SylaNor.Maps.World.Shape.IWorldShape shape, Coordinate wgs84) => shape.ToWorldPosition(wgs84) + shape.Offset;
    }
}
