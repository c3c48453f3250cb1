/*
 * Coordinates the map's interactive drawing tools. It keeps one IDrawInMap per tool, tracks which
 * one is active, and sends mouse, click, key and context-menu input to that tool along with the
 * shared rubber band and magnet. Toolbar buttons and shortcuts change tools through Activate,
 * which switches off the previous tool and clears the preview. When no tool is on, it falls back
 * to a NotDrawing placeholder. CreateToolCommands must run before HandleKeyCommand,
 * ApplyMagnetAndPlanner, TryGetSelectionMenuItem or the magnet and coordinate checkboxes are used,
 * because those read the command and tool fields it fills. As a render object it draws only the
 * rubber band, and only while a tool is active.
 */
namespace SylaNor.Maps.World.Draw
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Eto.Drawing;
    using Eto.Forms;
    using OpenTK;
    using LanraVia;
    using BelviVo;
    using BelviVo.UI;
    using BelviVo.UI.Icons;
    using BelviVo.UI.Maps;
    using LanraVia.Localization;
    using LanraVia.Db;
    using LanraVia.Geo;
    using LanraVia.Maps;
    using SylaNor.Maps.World.Shape;
    using Imaging;
    using SylaNor.Maps;

    public class DrawManager : IRenderObject
    {
        /// <summary>
        /// Objects found under the mouse by the map; ProcessMouseAsync passes its _found list to
        /// the active tool on every mouse event.
        /// </summary>
        private readonly ObjectsUnderMouse _objectsUnderMouse;
        /// <summary>
        /// Preview line created in the constructor for the map control; it is hidden on every
        /// Activate call and rendered only while a tool is active.
        /// </summary>
        private Rubberband _rubberBand;
        /// <summary>
        /// Snap helper built from ownDevice. The magnet checkbox and ApplyMagnetAndPlanner toggle
        /// it, and the context-menu command forces it on for the duration of one point.
        /// </summary>
        private Magnet _magnet;
        /// <summary>
        /// Created in CreateToolCommands only after its checkbox exists, because its constructor
        /// takes that checkbox; the checkbox handler writes to it.
        /// </summary>
        private EnterCoordinate _enterCoordinate;
        private IMapControlQvx1 _mapControl;
        internal StatusButtonEx DrawingPolylineCommand;
        internal StatusButtonEx DrawAppendCommand;
        internal StatusButtonEx DrawCutCommand;
        internal StatusButtonEx DrawJoinCommand;
        internal StatusButtonEx DrawMoveCommand;
        internal StatusButtonEx DrawInsertCommand;
        internal StatusButtonEx DrawDeleteCommand;
        internal StatusButtonEx DrawSelectionCommand;
        internal CheckButtonEx DrawMagnetCommand;
        internal CheckButtonEx DrawEnterCoordinateCommand;
        /// <summary>
        /// Fallback that _active points to whenever no tool is switched on, so _active is never
        /// null and its members can be called directly.
        /// </summary>
        private IDrawInMap _notDrawing;
        /// <summary>
        /// Tool that receives input. It starts as its own NotDrawing instance; after the first
        /// Activate it is either the tool switched on or _notDrawing.
        /// </summary>
        private IDrawInMap _active;
        private IDrawInMap _drawRoute;
        private IDrawInMap _drawTrack;
        private IDrawInMap _drawInsert;
        private IDrawInMap _drawAppend;
        private IDrawInMap _drawCut;
        private IDrawInMap _drawJoin;
        private IDrawInMap _drawMove;
        private IDrawInMap _drawDelete;
        private IDrawInMap _drawSelect;
        /// <summary>
        /// The seven toolbar commands whose shortcuts HandleKeyCommand scans; the two checkboxes
        /// are checked separately there.
        /// </summary>
        private List<StatusButtonEx> _allCommands;
        /// <summary>
        /// Last cursor name reported, so UpdateCursorName reports only when the name changes.
        /// </summary>
        private string _cursor;
        /// <summary>
        /// Tool to restore when an area selection started by SelectLocationArea finishes; null if
        /// no tool was on at that point.
        /// </summary>
        private IDrawInMap _resume;



        /// <summary>
        /// Write-only; the shape goes straight to the rubber band.
        /// </summary>
        public IWorldShape WorldShape { set => _rubberBand.WorldShape = value; }

        public DrawManager(ObjectsUnderMouse foundItems, WaypointEx ownDevice, IMapControlQvx1 mapControl)
        {
            _notDrawing = new NotDrawing();
            _active = new NotDrawing();
            _objectsUnderMouse = foundItems;
            _mapControl = mapControl;
            _rubberBand = new Rubberband(mapControl);
            _magnet = new Magnet(ownDevice);
        }

        public ReportProgressDelegate ReportProgress => _mapControl.ReportProgress;

        /// <summary>
        /// Empty whenever no tool is active, regardless of the placeholder's own cursor name.
        /// </summary>
        public string CursorName => _active.IsActive ? _active.CursorName : string.Empty;

        /// <summary>True while a drawing tool is switched on.</summary>
        public bool Active => _active.IsActive;

        public void UpdateCursorName()
        {
            // Example: switching from no tool (empty name) to a tool with a cursor name stores
            // that name and reports once; repeated calls with the same tool report nothing.
            if (_cursor != CursorName)
            {
                _cursor = CursorName;
                ReportProgress("", eReportStatus.None, 0);
            }
        }

        /// <summary>
        /// Returns true when the event was consumed. Events with Control held are left unhandled so
        /// other handlers can use them.
        /// </summary>
        public async Task<bool> ProcessMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo)
        {
            if (mouse.KeyControl) return false;
            bool r = false;
            try
            {
                // The highlight is cleared before each point so the tool only shows one for the
                // current position.
                _magnet.HideHighlight();
                r = await _active.ProcessPointAsync(mouse, coo, _objectsUnderMouse._found, _rubberBand, _magnet);
                // If the tool did not take the event and key code 27 is down while a tool is on,
                // the tool is switched off on the UI thread and the event counts as handled.
                if (!r && mouse.Key(27) && _active.IsActive)
                {
                    Application.Instance.Invoke(() => Activate(_active, false));
                    r = true;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the tool is shown to the user, and the event is reported as
                // handled.
                Helper.ShowException(ex, true, null);
                r = true;
            }
            return r;
        }

        /// <summary>
        /// Feeds a synthetic left-button-down at point to the active tool with no found objects, so
        /// the tool sees only the coordinate.
        /// </summary>
        public void ProcessClickAt(Coordinate point)
        {
            _active.ProcessPointAsync(new CurrentMouseKeysStatus { state = eMouseStatus.LMDown }, point, null, _rubberBand, _magnet);
        }

        /// <summary>
        /// Order matters: the current tool is switched off first, then the preview and highlight
        /// are cleared, then the new state is applied. Activate(x, false) switches off x and leaves
        /// _notDrawing active, so Activate(_active, false) turns off whatever is on.
        /// Activate(_active, true) re-activates the same tool with a cleared preview.
        /// </summary>
        private void Activate(IDrawInMap activeInstance, bool isActive)
        {
            _active.IsActive = false;
            _rubberBand.Hide();
            _magnet.HideHighlight();
            activeInstance.IsActive = isActive;
            _active = isActive ? activeInstance : _notDrawing;
            // Focus moves to the map control only when a tool is switched on.
            if (isActive) _mapControl.SetFocus();
        }

        public void Render(List<System.Tuple<string, object>> shader_params)
        {
            // Nothing is drawn while no tool is active.
            if (_active.IsActive && _rubberBand != null) _rubberBand.Render(shader_params);
        }

        /// <summary>
        /// Temporarily swaps in a SelectInMap tool, remembering the current tool so it can be
        /// restored when the selection callback fires.
        /// </summary>
        public void SelectLocationArea(System.Action<LocationArea> afterselectaction)
        {
            void SelectedEvent(LocationArea area)
            {
                // A null area skips the caller's action but still restores the tool state.
                if (area != null) afterselectaction(area);
                // When nothing was active before, _active is now the SelectInMap itself, so the
                // else branch switches the selection tool off.
                if (_resume != null) Activate(_resume, true);
                else Activate(_active, false);
            }

            _resume = _active.IsActive ? _active : null;
            SelectInMap selectArea = new SelectInMap(SelectedEvent);
            Activate(selectArea, true);
        }

        /// <summary>
        /// For point marks it returns false when no tool is on, and returns true without adding an
        /// item when the active tool cannot use points. Otherwise it adds the command and returns
        /// true. For other marks the result just says whether a tool is active.
        /// </summary>
        public bool BuildContextMenu(MenuItemCollection cm, IMark mark, bool insertFirst, bool addSeparator)
        {
            if (mark is IMarkPoint point)
            {
                if (!_active.IsActive) return false;
                if (!_active.CanUsePoint) return true;

                // The command feeds the point to the tool twice with the magnet forced on: first a
                // no-button event without rubber band, then a left-down with it. Exceptions are
                // swallowed, so the magnet state is always restored and the map is re-rendered.
                var command = new PopupMenuCommandEx(async delegate
                {
                    bool magnetWasActive = _magnet.IsActive;
                    _magnet.IsActive = true;
                    try
                    {
                        // The mark is wrapped by DbHelper.NewMarkEx and passed as the only found
                        // object.
                        await _active.ProcessPointAsync(new CurrentMouseKeysStatus { state = eMouseStatus.None }, point.Coordinate, new List<IMarkEx> { DbHelper.NewMarkEx(mark, null, null, null) }, null, _magnet);
                        await _active.ProcessPointAsync(new CurrentMouseKeysStatus { state = eMouseStatus.LMDown }, point.Coordinate, new List<IMarkEx> { DbHelper.NewMarkEx(mark, null, null, null) }, _rubberBand, _magnet);
                    }
                    catch (System.Exception)
                    {
                    }
                    _magnet.HideHighlight();
                    _magnet.IsActive = magnetWasActive;
                    _mapControl.Render(eRenderLoopFlags.Render);
                })
                {
                    // Label is the tool's point-command text, a localized resource string and the
                    // mark name.
                    MenuText = _active.UsePointCommandLabel + StringResources.aJl2(17054) + mark.Name,
                    AllowedInitially = LicenseFeature.EditInMap
                };

                // Both inserts go to index 0, so the command ends up above the separator. For
                // example, [A, B] becomes [sep, A, B] and then [cmd, sep, A, B].
                if (insertFirst)
                {
                    if (addSeparator) cm.Insert(0, new SeparatorMenuItem());
                    cm.Insert(0, command);
                }
                else
                {
                    // When appending, the separator goes before the command.
                    if (addSeparator) cm.Add(new SeparatorMenuItem());
                    cm.Add(command, 0);
                }

                return true;
            }

            return _active.IsActive;
        }

        /// <summary>
        /// Syncs the magnet checkbox and the magnet to val and switches the append tool on or off.
        /// When on, it passes the planner to AppendPoints (the cast relies on CreateToolCommands
        /// having created _drawAppend) and focuses the active map instance if there is one.
        /// </summary>
        public void ApplyMagnetAndPlanner(bool val, ITourPlanner selected)
        {
            DrawMagnetCommand.SetChecked(val);
            _magnet.IsActive = val;
            Activate(_drawAppend, val);
            if (val)
            {
                ((AppendPoints)_drawAppend).SetTourPlanner(selected);

                var t = QvxApp.MapsManager.ActiveInstance;
                if (t == null) return;
                t.SetFocus();
            }
        }

        //---------------------------------------------------------

        internal void CreateDrawingPolylineCommand(MapControlWithToolbar mapControl)
        {
            // Drawing
            DrawingPolylineCommand = new StatusButtonEx(delegate
            {
                // Makes this map control the active map, then toggles the selection tool.
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawSelect, !_drawSelect.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(35768), 0, 2),
                ToolbarGroup = StringResources.aJl2(49958),
                ToolTip = StringResources.aJl2(49976),
                Allowed = LicenseFeature.EditInMap2
            };
        }

        /// <summary>
        /// Each tool is created right after its button because its constructor takes that button.
        /// Every button handler makes mapControl the active map and toggles its tool: clicking a
        /// tool that is on passes false, which leaves no tool active.
        /// </summary>
        internal void CreateToolCommands(MapControlWithToolbar mapControl)
        {
            DrawMagnetCommand = new CheckButtonEx(delegate (bool b)
                {
                    _magnet.IsActive = b;
                },
                AppResources.DrawSnap + StringResources.aJl2(50022),
                Keys.S,
                StringResources.aJl2(50034),
                StringResources.aJl2(32166),
                LicenseFeature.EditInMap
            );
            DrawEnterCoordinateCommand = new CheckButtonEx(delegate (bool b)
                {
                    _enterCoordinate.IsActive = b;
                },
                QvLoc.Resources.Resources7.r3962 + StringResources.aJl2(50060),
                Keys.C,
                StringResources.aJl2(50072),
                StringResources.aJl2(32166),
                LicenseFeature.EditInMap2
            );
            // Must follow the checkbox creation, since the checkbox is passed in here.
            _enterCoordinate = new EnterCoordinate(DrawEnterCoordinateCommand, this);
            DrawSelectionCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawSelect, !_drawSelect.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(50102), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = StringResources.aJl2(49976),
                AllowedInitially = LicenseFeature.EditInMap2,
                Shortcut = Keys.O
            };
            _drawSelect = new SelectInMap(DrawSelectionCommand.Button);
            DrawAppendCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawAppend, !_drawAppend.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(50128), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = AppResources.DrawAddPoints,
                Allowed = LicenseFeature.EditInMap,
                Shortcut = Keys.A
            };
            _drawAppend = new AppendPoints(DrawAppendCommand.Button, this);
            DrawMoveCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawMove, !_drawMove.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(49936), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = AppResources.DrawMovePoints,
                AllowedInitially = LicenseFeature.EditInMap,
                Shortcut = Keys.M
            };
            _drawMove = new MovePoints(DrawMoveCommand.Button, this);
            DrawInsertCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawInsert, !_drawInsert.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(49910), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = AppResources.DrawInsert,
                AllowedInitially = LicenseFeature.EditInMap,
                Shortcut = Keys.I
            };
            _drawInsert = new InsertPoints(DrawInsertCommand.Button, this);
            DrawDeleteCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawDelete, !_drawDelete.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(49884), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = AppResources.DrawDeletePoints,
                AllowedInitially = LicenseFeature.EditInMap,
                Shortcut = Keys.D
            };
            _drawDelete = new DeletePoints(DrawDeleteCommand.Button, this);
            DrawCutCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawCut, !_drawCut.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(50154), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = QvLoc.Resources.Resources7.r3960,
                AllowedInitially = LicenseFeature.EditInMap2,
                Shortcut = Keys.T
            };
            _drawCut = new DrawCut(DrawCutCommand.Button, this);
            DrawJoinCommand = new StatusButtonEx(delegate
            {
                QvxApp.MapsManager.Active = mapControl;
                Activate(_drawJoin, !_drawJoin.IsActive);
            })
            {
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(50188), 0, 2),
                ToolbarGroup = StringResources.aJl2(32166),
                ToolTip = QvLoc.Resources.Resources7.r3961,
                AllowedInitially = LicenseFeature.EditInMap2,
                Shortcut = Keys.J
            };
            _drawJoin = new DrawJoin(DrawJoinCommand.Button, this);
            _allCommands = new List<StatusButtonEx>()
            {
                DrawAppendCommand,
                DrawCutCommand,
                DrawJoinCommand,
                DrawMoveCommand,
                DrawInsertCommand,
                DrawDeleteCommand,
                DrawSelectionCommand
            };
            // Each tooltip gets a localized resource string and the shortcut's name appended.
            foreach (var button in _allCommands)
            {
                button.ToolTip = button.ToolTip + StringResources.aJl2(380) + button.Shortcut.ToString();
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread via Invoke, so handled is final before it is
        /// returned. Every command whose shortcut matches is executed.
        /// </summary>
        public bool HandleKeyCommand(CurrentMouseKeysStatus keys)
        {
            bool handled = false;
            Application.Instance.Invoke(() =>
            {
                foreach (var command in _allCommands)
                {
                    // A shortcut is matched by the first character of its Keys name; for example,
                    // Keys.A gives "A" and then 'A'. The shortcuts shown (A, T, J, M, I, D, O, S,
                    // C) all differ.
                    if (keys.Key(command.Shortcut.ToString().ToCharArray()[0]))
                    {
                        command.Execute();
                        handled = true;
                    }
                }
                if (keys.Key(DrawMagnetCommand.Shortcut.ToString().ToCharArray()[0]))
                {
                    // Checkbox shortcuts flip the Checked state rather than executing a command.
                    DrawMagnetCommand.Checked = !DrawMagnetCommand.Checked;
                    handled = true;
                }
                if (keys.Key(DrawEnterCoordinateCommand.Shortcut.ToString().ToCharArray()[0]))
                {
                    DrawEnterCoordinateCommand.Checked = !DrawEnterCoordinateCommand.Checked;
                    handled = true;
                }
            });
            return handled;
        }

        /// <summary>
        /// Offers a move entry only when no tool is on and the move tool accepts the selection;
        /// otherwise menu stays null and the result is false.
        /// </summary>
        public bool TryGetSelectionMenuItem(Selection sel, Coordinate coo, out MenuItem menu)
        {
            menu = null;

            if (_active.IsActive || !_drawMove.CanDrawWith(sel))
            {
                return false;
            }

            var editCommand = new PopupMenuCommandEx(delegate
            {
                Activate(_drawMove, true);
                // Choosing the entry activates the move tool first, then starts it on the
                // selection at coo with the shared preview and magnet.
                _drawMove.StartDrawing(sel, _rubberBand, _magnet, coo);
            })
            {
                MenuText = AppResources.DrawMove,
                Image = (Image)IconFactory.GetToolbarBitmap(StringResources.aJl2(49936), 0, 2),
                AllowedInitially = LicenseFeature.EditInMap
            };

            menu = editCommand.CreateMenuItem();
            return true;
        }

        //----------

        public void AddChild(IRenderObject parent, IntRect context, bool map3d)
        {
        }

        /// <summary>
        /// Always false, so the manager is never reported as hit.
        /// </summary>
        public bool HitTest(Vector3 location, Coordinate coordinates, ref List<object> result)
        {
            return false;
        }

        public void Dispose()
        {
        }

        public void OnSourceChanged(object initiator, WhatsChanging how)
        {
        }

        /// <summary>
        /// Plain auto-properties; this class reads none of them.
        /// </summary>
        public bool RenderLast { get; set; }

        public bool Hidden { get; set; }

        public bool Selected { get; set; }

        public bool IsChanging { get; set; }

        public bool IsMouseOver { get; set; }

        public Vector3 Location { get; set; }

        public Vector3 Size { get; set; }

        public Vector4 Rotation { get; set; }

        public string Key { get; set; }

        public string Name { get; set; }
    }
}
