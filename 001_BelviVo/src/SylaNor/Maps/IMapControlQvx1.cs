using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Imaging;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Export;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;

namespace SylaNor.Maps;

/// <summary>
/// Export destinations receive this interface as the map they prepare from and export.
/// </summary>
public interface IMapControlQvx1
{
    event MapControlContentChangedDelegate OnContentChanged;
    /// <summary>
    /// LayerManage deals with all layers in the map control
    /// </summary>
    Layers Layer {get;}
    /// <summary>
    ///     0->World, 1->continent, 2->country, 4->zone 8->city 16->city district 32->street 64->Point
    /// </summary>
    int Level {get;}
    void AddLayers(params IMapLayer[] layers);
    void RemoveLayers(params IMapLayer[] oldlayers);
    /// <summary>
    /// Called when something in map is changing
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="sel"></param>
    void NotifyChanged(WhatsChanging kind, Selection sel);
    /// <summary>
    /// removes a layer from the map
    /// </summary>
    /// <param name="worldLayer"></param>
    void RemoveLayer(IMapLayer worldLayer);
    /// <summary>
    /// add Pois to map
    /// </summary>
    /// <param name="pois">Pois to add</param>
    void AddMarks(params IMarkEx[] pois);
    /// <summary>
    /// remove Pois from map
    /// </summary>
    /// <param name="pois">Pois to remove</param>
    void RemoveMarks(params IMarkEx[] pois);
    void UpdateMarks(params IMarkEx[] maps);
    /// <summary>
    /// returns a list of all marks
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes type);

    bool Active{get; set;}
    float Zoom {get; set;}
    float AltWorld{get; set;}
    Coordinate Center{get; set;}
    Coordinate GeoCursor{get; set;}
    Coordinate GeoMouse{get; set;}
    /// <summary>
    /// This property is write-only, so callers can set the own location but cannot read it back
    /// through this interface.
    /// </summary>
    Coordinate MyLocation{set;}

    LocationArea CurrentMapDetail{get; set;}
    /// <summary>
    /// The same map scale is given in two units: meters per pixel and degrees per pixel.
    /// </summary>
    double ResolutionMeterPerPixel{get;}
    double ResolutionDegreePerPixel {get;}
    float ViewDirection{get; set;}
    DrawManager DrawInMap { get;}
    Worldmodes Worldmode { get; set; }
    IWorldShape WorldShape { get; }
    /// <summary>
    /// Dispose is declared directly because the interface does not inherit IDisposable, so a using
    /// block cannot take an IMapControlQvx1.
    /// </summary>
    void Dispose();
    void RegisterDisposable(IDisposable disposable);
    /// <summary>
    /// Can be added by the consuming control and will be provided to layers to show report progress with percents at the bottom of the control.
    /// </summary>
    ReportProgressDelegate ReportProgress { get;}
    /// <summary>
    /// call if renderloop needs restarting (important render functions)
    /// </summary>
    /// <param name="restarter"></param>
    void Render(eRenderLoopFlags restarter);
    /// <summary>
    /// call if something is moving mouse or mouse keys statuses have changed
    /// </summary>
    /// <param name="status">mouse keys statuses</param>
    void Render(eRenderLoopFlags restarter, CurrentMouseKeysStatus status);
    /// <summary>
    /// This is asynchronous, so callers must await it before relying on the exported result.
    /// </summary>
    Task ExportMap(MapExportParameter parameter, bool forcedraw);
    /// <summary>
    /// Zooms the map to the given location area.
    /// </summary>
    /// <param name="area"></param>
    void ZoomToArea(LocationArea area);

    /// <summary>
    /// This returns a float screen position, while ScreenToWorld takes integer pixels, so a round
    /// trip can lose fractions of a pixel.
    /// </summary>
    Vector2 WorldToScreen(Vector3 vector);
    /// <summary>
    /// Transforms screen coordinates to world
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    Vector3 ScreenToWorld(int x,int y);
    /// <summary>
    /// UniqueId is used to access data from other open island controls with same datasource
    /// </summary>
    int UniqueId { get;}
    /// <summary>
    /// ViewportSize is a float vector, whereas ScreenToWorld takes integer pixel coordinates.
    /// </summary>
    Vector2 ViewportSize { get;}

    void SetFocus();
}
