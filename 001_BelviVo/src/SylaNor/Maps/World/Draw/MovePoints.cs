/*
 * Lets the user drag a single point mark across the map. CanDrawWith picks the first editable
 * point shown in the project manager, or a waypoint panel, as the movable candidate. The first
 * Key(2) press in ProcessPointAsync hands that candidate to the rubberband as the moving object.
 * Later Key(2) events place it at the cursor or magnet position and save it. Key(256) drops the
 * moving object, and toggling IsActive clears all of this state; cursor changes go through
 * CursorName so the DrawManager is told each time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps.Dashboard;

namespace SylaNor.Maps.World.Draw
{
   public class MovePoints : IDrawInMap
   {
      public MovePoints(StatusButton button, DrawManager mgr)
      {
         _button = button;
         _manager = mgr;
         _defaultCursor = "Move";
         KeyForActivation = 'M';
      }
      StatusButton _button;
      DrawManager _manager;
      public string CursorName
      {
         get => cursor;
         // Every assignment, even of an unchanged value, calls UpdateCursorName on the manager.
         private set
         {
            cursor = value;
            _manager.UpdateCursorName();
         }
      }
      string _defaultCursor, cursor;

      //======================================================================

      public string UsePointCommandLabel => AppResources.DrawMove;
      public bool CanUsePoint { get; } = false;
      public char KeyForActivation { get; }

      public bool IsActive
      {
         get => _isActive;
         set
         {
            _isActive = value;
            // The button status is set through Application.Instance.Invoke so the change runs on
            // the UI thread whichever thread toggles the tool.
            Application.Instance.Invoke(() =>
            _button.Status = _isActive ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal);
            // Activating or deactivating discards the candidate, any drag in progress and the
            // StartDrawing flag, so a half-finished move does not carry over.
            _movableObject = null;
            _drawOnce = false;
            _movingObject = null;
         }
      }
      bool _isActive = false;
      IMarkEx _movingObject = null;

      //======================================================================

      IMarkEx _movableObject = null;

      public bool CanDrawWith(List<IMarkEx> objects)
      {
         if (objects == null || objects.Count == 0)
            return false;
         // While a drag is under way no new candidate is chosen, and the tool reports that it
         // cannot start.
         if (_movingObject != null) // already moving
            return false;
         _movableObject = objects.Find(o => (o.IsEditable() && o.Mark is IMarkPoint
         && ProjectManagerControl.IsMarkShownInManager(o, o.Parent())) || o is WaypointPanel);
         return _movableObject != null;
      }

      //======================================================================


      public async Task StartDrawing(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
      {
         // Setting _drawOnce first makes ProcessPointAsync return true for this simulated
         // left-button press, unless one of its earlier returns is taken.
         _drawOnce = true;
         await ProcessPointAsync(new CurrentMouseKeysStatus { state = eMouseStatus.LMDown }, coo, objects, rubberband, magnet);
      }
      bool _drawOnce = false;
      Coordinate _newCoordinate;

      public async Task<bool> ProcessPointAsync(CurrentMouseKeysStatus mouse, Coordinate coo,
         List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
      {
         // An empty list returns here before the cursor is reset, even in the middle of a drag.
         if (objects.Count == 0)
            return false;

         CursorName = _defaultCursor;

         if (_isActive)
         {
            // find operations
            if (_movingObject == null)
            {
               if (mouse.Key(2))
               {
                  magnet.ShowHighlightAt(coo);
                  IMarkPointEx mp = _movableObject as IMarkPointEx;
                  // The drag starts from the mark's current coordinate, and the KeepSelection
                  // setting is passed through to the rubberband.
                  rubberband.StartMove(_movingObject = _movableObject, QvxApp.Settings.Maps.MapDashbord.KeepSelection, ((IMarkPoint)mp.Mark).Coordinate);
                  _newCoordinate = new Coordinate();
               }
               else
                  CursorName = "Hand";
            }
            else
            {
               // The delta from the rubberband start point is added back onto that start, so the
               // mark lands on the target itself: the snapped magnet coordinate when the magnet is
               // active, otherwise the raw cursor position.
               if (mouse.Key(2))
               {
                  // move
                  Coordinate deltaC = magnet.IsActive
                       ? (magnet.magnetCoord - rubberband.startMapPoint)
                       : (coo - rubberband.startMapPoint);
                  ((IMarkPoint)_movingObject.Mark).Coordinate = (Coordinate)(rubberband.startMapPoint + deltaC);
                  // The new position is kept as an offset from the parent mark's coordinate: for a
                  // target C and a parent at P, it is C − P.
                  _newCoordinate = (Coordinate)((IMarkPoint)_movingObject.Mark).Coordinate - (Coordinate)((IMarkPoint)_movingObject.Parent().Mark).Coordinate;
                  // Recalculation is flagged and the mark is saved on every move step, and each
                  // step returns false.
                  _movingObject.NeedRecalc = true;
                  _movingObject.Save(false);
                  return false;
               }
               else if (mouse.Key(256))
               {
                  CursorName = "CancelTransparent";
                  mouse.PutPrev();  // do not remember
                  // Clearing the moving object ends the drag without restoring the coordinate, so
                  // the mark stays where the last move step saved it.
                  _movingObject = null;
                  return false;
               }
               else if (magnet.IsActive)
                  CursorName = "Magnet";
            }
         }

         // Without a preceding StartDrawing call this is false, so ordinary clicks and hover
         // updates report false.
         return _drawOnce;
      }

      async Task CommitMovingObjectAsync()
      {
         // Wraps the moving object in a Selection and reports a position change to the command
         // manager.
         await QvxApp.CommandManager.UpdateAfterChange(new Selection(_movingObject), null, WhatsChanging.Position);
      }

      static async Task UpdateParentMapAsync(CalpointEx cp)
      {
         // Reports a calibration change for the parent map of the given calibration point.
         await QvxApp.CommandManager.UpdateAfterChange(new Selection(cp.ParentMap), null, WhatsChanging.Calibration);
      }
   }
}
