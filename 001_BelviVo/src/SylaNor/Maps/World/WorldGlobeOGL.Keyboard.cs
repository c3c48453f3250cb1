/*
 * Reads keyboard state on each idle tick and turns it into camera moves, zoom steps, recentring
 * and redraws for the globe view. While _keys.keypressed is set, held keys drive continuous zoom,
 * pan and Shift-rotate through MoveCloser and ApplyCameraDelta. Otherwise
 * DrawInMap.HandleKeyCommand sees the keys first, and the one-shot map commands run only if it
 * declines. Every key flag is then cleared. Nothing runs while CamPosition is still Vector3.Zero.
 */
using System;
using OpenTK;
using LanraVia.Maps;
using BelviVo;
using SylaNor.Maps.World.Shape;
using Keys = System.Windows.Forms.Keys;

namespace SylaNor.Maps.World
{
  public partial class WorldGlobeOGL : IMapControlQvx1
  {
     private async void MapScreen_Idle_KeyboardLoop(object sender, EventArgs e)
        {
      if (CamPosition == Vector3.Zero)
        return;

      if (_keys.keypressed)
      {
        // Pan step is one hundredth of the current map detail width, capped at 1: a width of 50
        // gives 0.5, while a width of 400 gives 4, which is clamped to 1.
        float cameraMoveUnit = (float)(_currentMapDetail.Width / 100d);
        if (cameraMoveUnit > 1f)
          cameraMoveUnit = 1f;

        // Holding Control cuts every zoom, pan and rotate step to a fifth.
        float Unit = _keys.KeyControl ? 0.2f : 1f;

        // Because this is an else-if chain, only one held key acts per tick, and the zoom keys win
        // over the arrows.
        if (_keys.Key((int)Keys.Add) || _keys.Key((int)Keys.Oemplus))
        {
          MoveCloser(1f * Unit, CamPosition);
        }
        else if (_keys.Key((int)Keys.Subtract) || _keys.Key((int)Keys.OemMinus))
        {
          MoveCloser(-1f * Unit, CamPosition);
        }

        #region move

        else if (_keys.Key((int)Keys.Up))
        {
          ApplyCameraDelta(CameraProperty.MoveNorth, upVector, Unit, retRight, cameraMoveUnit);
        }
        else if (_keys.Key((int)Keys.Down))
        {
          ApplyCameraDelta(CameraProperty.MoveSouth, upVector, -Unit, retRight, cameraMoveUnit);
        }
        else if (_keys.Key((int)Keys.Right))
        {
          if (_keys.KeyShift)
          {
            // Shift with Right or Left rotates instead of panning, by passing a simulated
            // horizontal mouse drag at twice the unit.
            ApplyCameraDelta(CameraProperty.DragRotate, -Unit * 2f, CamPosition, retRight, new CurrentMouseKeysStatus()
              { dragdirection = eMouseStatus.DragHorizontal });
          }
          else
          {
            ApplyCameraDelta(CameraProperty.MoveEast, retRight, Unit, cameraMoveUnit);
          }
        }
        else if (_keys.Key((int)Keys.Left))
        {
          if (_keys.KeyShift)
          {
            ApplyCameraDelta(CameraProperty.DragRotate, Unit * 2f, CamPosition, retRight, new CurrentMouseKeysStatus()
              { dragdirection = eMouseStatus.DragHorizontal });
          }
          else
          {
            ApplyCameraDelta(CameraProperty.MoveWest, retRight, -Unit, cameraMoveUnit);
          }
        }

        #endregion
      }
      else
      {
        // Drawing tools get the key first; the map commands below run only when this returns
        // false.
        if (!DrawInMap.HandleKeyCommand(_keys))
        {
          if (_keys.Key('1') || _keys.Key((int)Keys.NumPad1))
          {
            Zoom = 1f;
          }
          else if (_keys.Key('2') || _keys.Key((int)Keys.NumPad2))
          {
            MoveCloser(3f, CamPosition);
          }
          else if (_keys.Key('3') || _keys.Key((int)Keys.NumPad3))
          {
            MoveCloser(-3f, CamPosition);
          }
          else if (_keys.Key('4') || _keys.Key((int)Keys.NumPad4))
          {
            Zoom = 0f;
          }
          else if (_keys.Key('5') || _keys.Key((int)Keys.NumPad5) || _keys.Key('C'))
          {
            Center = GeoCursor;
          }
          else if (_keys.Key('6') || _keys.Key((int)Keys.NumPad6))
          {
            Zoom = -1f;
          }
          else if (_keys.Key('Q'))
          {
            Render(eRenderLoopFlags.QRefresh);
          }
          else if (_keys.Key((int)Keys.Space))
          {
            if (QvxApp.MyLocationManager.IsActive)
              QvxApp.MyLocationManager.CenterLocatonCommand.Execute();
          }
          else if (_keys.Key('N'))
          {
            ApplyCameraDelta(CameraProperty.ResetNorth);
          }
          else if (_keys.Key((int)Keys.Escape))
          {
            // Escape is passed on as a mouse-state key, and the view is redrawn only if
            // ProcessMouseAsync returns false.
            _mouse.keys[(int)Keys.Escape] = true;
            if (!await DrawInMap.ProcessMouseAsync(_mouse, null))
              Render(eRenderLoopFlags.Render);
          }
        }

        // Clearing the flags stops a one-shot command from firing again on the next idle tick.
        for (int x = 0; x < _keys.keys.Length; x++)
          if (_keys.keys[x])
            _keys.keys[x] = false;
      }
    }
  }
}
