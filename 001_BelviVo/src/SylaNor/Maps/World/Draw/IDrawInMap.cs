using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;

namespace SylaNor.Maps.World.Draw;

/// <summary>
/// Per the contract below, ProcessPointAsync receives each point, and the command ends once it
/// returns true.
/// </summary>
public interface IDrawInMap
{
    /// <summary>
    /// Called if Left mouse key is pressed and release and the current active command is DrawInMap
    /// </summary>
    /// <param name="mousedown"></param>
    /// <param name="geo">mouse coordinate</param>
    /// <param name="trackablePois">list of objects where points can be taken</param>
    /// <param name="rubberband">Rubberband. Use PolyFix to transform mouse or map geo locations to polyfix coordinates.</param>
    /// <param name="magnet">Transformed all points to polyfix coordinates</param>
    /// <returns>A command is ended, if true is returned</returns>
    Task<bool> ProcessPointAsync(CurrentMouseKeysStatus mousedown, Coordinate geo, List<IMarkEx> trackablePois, Rubberband rubberband, Magnet magnet);
    /// <summary>
    /// Name of mouse cursor to be shown when this feature is active
    /// </summary>
    string CursorName { get;}
    /// <summary>
    /// Command name for usepoint button
    /// </summary>
    string UsePointCommandLabel { get;}
    /// <summary>
    /// returns true if current geo location can be taken in map to add trackable poi
    /// </summary>
    bool CanUsePoint { get;}
    /// <summary>
    /// This is settable from outside, so activation is controlled by the caller rather than by the
    /// command itself.
    /// </summary>
    bool IsActive { get; set; }
    /// <summary>
    /// Char to start this command with a human touch
    /// </summary>
    char KeyForActivation { get;}
    /// <summary>
    /// This takes the same selected-mark list as StartDrawing.
    /// </summary>
    bool CanDrawWith(List<IMarkEx> selmarks);
    /// <summary>
    /// Completes a command by providing missing parameters e. g. connects to selection, connect from mark to mark by frontpoint
    /// </summary>
    /// <param name="selmarks"></param>
    /// <param name="polyfix"></param>
    /// <param name="usePointGeo">used if CanUsePoint returned true</param>
    Task StartDrawing(List<IMarkEx> selmarks, Rubberband polyfix, Magnet magnet, Coordinate usePointGeo);
}
