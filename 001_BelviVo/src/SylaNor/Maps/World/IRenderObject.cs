using System;
using System.Collections.Generic;
using LanraVia.Geo;
using OpenTK;

namespace SylaNor.Maps.World;

/// <summary>
/// Represents any object in map (ships, aircraft, mark...)
/// </summary>
public interface IRenderObject
{
    /// <summary>
    /// The mouse position arrives both as a world vector and as a geo coordinate. mousebuttons is
    /// passed by ref, so its entries can change.
    /// </summary>
    bool HitTest(Vector3 mousecoordinates, Coordinate coordinate, ref List<object> mousebuttons);
    void Render(List<Tuple<string, object>> shader_params);
    /// <summary>
    /// The option parameter defaults to false, so callers that omit it get that behaviour.
    /// </summary>
    void AddChild(IRenderObject child, Imaging.IntRect context, bool option = false);
    bool Hidden { get; set; }
    /// <summary>
    /// The render loop defines render in order of 1. static objects, 2. dynamic objects like mouse pointers and last render objects with this property = true
    /// </summary>
    bool RenderLast { get; set; }
    string Name {get; set;}
    /// <summary>
    /// Sizes of fields must be defined by every object
    /// </summary>
    Vector3 Size { get; set; }
           
    /// <summary>
    /// Dispose the object if not needed any longer. Note: Mark and Layers will not be disposed if removed from layer if they are included in more than one layer.
    /// Layers and maps have to disposed explicitely.
    /// </summary>
    void Dispose();

    /// <summary>
    /// Is a temporary solution for providing a shared tooltip in map.
    /// </summary>
    bool IsMouseOver { get; set; }

    /// <summary>
    /// eWhat says which kind of change happened in the source.
    /// </summary>
    void OnSourceChanged(Object map, LanraVia.Db.WhatsChanging eWhat);
}
