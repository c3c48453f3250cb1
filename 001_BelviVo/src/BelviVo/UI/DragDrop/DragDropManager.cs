/*
 * Wires Eto.Forms mouse and drag events on grid and tree controls to an IDragDrop destination.
 * AttachDragDrop makes one instance per control to hold that control's handler state. A
 * primary-button move over an item starts an empty drag, and each DragOver runs ResolveDropAction
 * to choose an action and a visual effect. ResolveDropAction stores the dragged files or selection
 * and the destination mark in static fields, which PasteAsync reads when the drop lands, so a
 * DragOver must come before the DragDrop it serves.
 */
using System;
using Eto.Forms;
using LanraVia;
using LanraVia.DragDrop;
using LanraVia.Db;
using Eto.Drawing;
using System.Linq;
using BelviVo.UI.Xplorer;
using System.Runtime.CompilerServices;
using Imaging;

namespace BelviVo.UI.DragDrop
{
    /// <summary>
    /// This class implements DragDrop functionality, based on Eto.Forms
    /// </summary>
    public class DragDropManager
    {
        /// <summary>
        /// Add drag-and-drop functionality to a control. AllowDrop is set to the supplied value. 
        /// </summary>
        /// <param name="dragdropcontrol">The destination of drop actions</param>
        /// <param name="control">The source of the DragDrop events</param>
        /// <param name="selectioncreator">The creator of the dragged selection</param>
        /// <param name="allowdrag">If true, the control allows drags from it</param>
        /// <param name="allowDrop">If true, a content can be droppen on the control</param>
        public static void AttachDragDrop(object dragdropcontrol, object control, SelectionCreator selectioncreator, bool allowdrag, bool allowDrop)
        {
            // Each call gets its own instance, and the handlers below are bound to it, so several
            // controls can be wired without sharing mouse or insert state.
            var state = new DragDropManager();
            state.control = (Control)control;
            state.dragdropcontrol = (IDragDrop)dragdropcontrol;

            // source
            state.control.AllowDrop = allowDrop;
            // With allowdrag false no mouse handlers are added, but DragOver and DragDrop are
            // still attached below whatever allowDrop says.
            if (allowdrag)
            {
                state.MouseDownLocation = PointF.Empty;
                state.isdragging = false;
                state.AllowStartDrag = CanStartDragAt;
                state.allowstartdrag = false;

                // mouse events on source
                state.control.MouseDown += state.OnMouseDown;
                state.control.MouseMove += state.OnMouseMove;
            }

            // DnD events on destination
            state.effects = DragEffects.None;
            state.action = DropAction.None;
            state.insertindex = -1;
            state.checkdragactions = state.ComputeDragActions;
            state.control.DragOver += state.OnDragOver;
            state.control.DragDrop += state.OnDragDrop;
        }

        /// <summary>
        /// Set on each mouse down from CanStartDragAt; a press outside any row leaves it false, so
        /// the following moves never start a drag.
        /// </summary>
        private bool allowstartdrag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Stays null when allowdrag is false, but then this handler is never attached.
            if (this.AllowStartDrag != null)
                this.allowstartdrag = this.AllowStartDrag(sender as Control, e.Location);
        }

        private bool isdragging;
        /// <summary>
        /// PointF.Empty means no start point yet; OnMouseMove records it on the first
        /// primary-button move, not on mouse down.
        /// </summary>
        private PointF MouseDownLocation = PointF.Empty;
        private Func<Control, PointF, bool> AllowStartDrag;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Any move without the primary button, or after a drag began, falls to the else
                // branch and resets the start point and the dragging flag.
                if (e.Buttons == MouseButtons.Primary && !this.isdragging && this.allowstartdrag)
                {
                    if (this.MouseDownLocation == PointF.Empty)
                    {
                        this.MouseDownLocation = e.Location;
                    }
                    else
                    {
                        // The drag begins once the pointer is more than 10 units from the recorded
                        // point, e.g. from (0,0) to (8,7) gives about 10.6, which starts it.
                        var p = this.MouseDownLocation - e.Location;
                        if (p.Length > 10)
                        {
                            // The DataObject is empty; the dragged content reaches the drop
                            // through the static fields that ResolveDropAction sets.
                            var d = new DataObject();
                            this.control.DoDragDrop(d, DragEffects.All);
                            e.Handled = true;
                            this.isdragging = true;
                        }
                    }
                }
                else
                {
                    // Moves that don't start a drag also land here, so a release or a button
                    // change clears the state for the next press.
                    this.MouseDownLocation = PointF.Empty;
                    this.isdragging = false;
                }
            }
            catch (Exception)
            {
            }
        }

        #region internals

        // state here used to pass down to final run method. Nice to rewrite in future
        private Eto.Forms.Control control;
        private DropAction action;
        private IDragDrop dragdropcontrol;
        private int insertindex;
        private DragEffects effects;
        private Action<Object, DragEventArgs> checkdragactions;

        /// <summary>
        /// True only when a GridView or TreeGridView has an item under the point; other control
        /// types, empty space and any exception give false.
        /// </summary>
        private static bool CanStartDragAt(Control c, PointF p)
        {
            try
            {
                if (c is GridView grid)
                    return grid.GetCellAt(p).Item != null;
                if (c is TreeGridView tree)
                    return tree.GetCellAt(p).Item != null;
            }
            catch (Exception)
            {
            }
            return false;
        }

        private void ComputeDragActions(object sender, DragEventArgs e)
        {
            // Files arrive as URIs; with none, non-empty plain text is turned into one string, and
            // with neither datastrings stays null, which sends ResolveDropAction down the
            // selection path.
            var targetcontrolobject = e.ControlObject;
            string[] datastrings;
            var ds = e.Data.Uris;
            if (ds == null)
            {
                datastrings = null;
                if (!string.IsNullOrEmpty(e.Data.Text))
                {
                    string st = ReadUrlText(e.Data);
                    // The text, a looked-up resource string and the ReadUrlText result are joined
                    // into a single element; a null ReadUrlText result adds nothing, since C#
                    // treats null as empty in concatenation.
                    datastrings = new[] { e.Data.Text + (string)DragDropManager.LookupString(1378) + st };
                }
            }
            else datastrings = ds.Select(u => u.OriginalString).ToArray();

            // Holding the command manager's control key asks for Copy; otherwise Move is asked,
            // and ResolveDropAction may return something else.
            var pasteaction = e.Modifiers.HasFlag(CommandManager.ControlKey) ? DropAction.Copy : DropAction.Move;
            action = DragDropManager.ResolveDropAction(dragdropcontrol, datastrings, pasteaction, targetcontrolobject, out insertindex);

            // Maps the resolved DropAction to the cursor effect; Cancel shows as Copy, and None or
            // an unknown value shows no drop.
            switch (action)
            {
                case DropAction.Copy:
                case DropAction.Cancel:
                    effects = DragEffects.Copy;
                    break;
                case DropAction.Move:
                    effects = DragEffects.Move;
                    break;
                case DropAction.Link:
                case DropAction.Shortcut:
                    effects = DragEffects.Link;
                    break;
                default:
                    effects = DragEffects.None;
                    break;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Runs on every DragOver, so action, insertindex and the static drag fields always
            // reflect the last pointer position before the drop.
            checkdragactions(sender, e);
            e.Effects = effects;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // Cancel is not None, so a Cancel result still reaches PasteAsync, which passes it on
            // to DropSelection.
            if (action != DropAction.None)
                PasteAsync(dragdropcontrol, action, insertindex);
        }
        
        /// <summary>
        /// Reads the static fields that ResolveDropAction wrote: a selection takes precedence,
        /// files are used only when no selection is stored, and with neither nothing happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async void PasteAsync(object destinationcontrol, DropAction pasteaction, int insertindex = -1)
        {
            if (pasteaction == DropAction.None) return;
            switch (_dragSelection)
            {
                case null when _dragFiles != null:
                    // The file path uses only the destination mark; pasteaction and insertindex
                    // are not passed to DropFiles.
                    await ((IDragDrop)destinationcontrol).DropFiles((string[])_dragFiles, _destMarkEx);
                    break;
                case null:
                    break;
                default:
                    await ((IDragDrop)destinationcontrol).DropSelection((Selection)_dragSelection, _destMarkEx, pasteaction, insertindex);
                    break;
            }
        }

        #endregion
        
        #region Static


        // state here used to pass down to final run method. Nice to rewrite in future
        private static Selection _dragSelection;
        /// <summary>
        /// Holds the dropped file or link strings; ResolveDropAction sets this or _dragSelection
        /// and clears the other.
        /// </summary>
        private static string[] _dragFiles;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CanInsert(object a) => (((IDragDrop)a).AllowInsert);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGridIndex(object a, int b) => ((GridViewDragInfo)a).Index=b;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetGridInsertIndex(object a) => ((GridViewDragInfo)a).InsertIndex;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGridItem(object a) => (((GridViewDragInfo)a).Item);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RestrictTreeToInsert(object a) => ((TreeGridViewDragInfo)a).RestrictToInsert();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RestrictTreeToOver(object a) => ((TreeGridViewDragInfo)a).RestrictToOver();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTreeInsertIndex(object a) => ((TreeGridViewDragInfo)a).InsertIndex;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteDragFiles(object a) => _dragFiles = ((string[])a);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadDragFiles() => _dragFiles;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommandManager() => QvxApp.CommandManager;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteDragSelection(object a) => _dragSelection=((Selection)a);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadDragSelection() => _dragSelection;
        /// <summary>
        /// The mark under the pointer at the last DragOver, or null over empty space or an unknown
        /// target; both drop paths pass it to the destination.
        /// </summary>
        private static IMarkEx _destMarkEx;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DropAction DropOnSelection(object a, object b, object c, DropAction d) => ((IDragDrop)a).DropAllowSelection((Selection)b, ((IMarkEx)c), d);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupString(int a) => (StringResources.aJl2(a));
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataObjectData(object a, object b) => (((DataObject)a).GetData((string)b));
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object a) => ((string)a).Length;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object a, int b, int c) => ((string)a).Substring(b, c);
        

        /// <summary>
        /// Static DnD method
        /// </summary>
        /// <param name="sender">The drop destination handling DnD</param>
        /// <param name="data">The dropped file or link strings, or null for a selection</param>
        /// <param name="action">The requested drop action</param>
        /// <param name="targetcontrolobject">The drag information of the target control</param>
        /// <param name="insertindex">The insert position at the target</param>
        /// <returns>The QXV Drop action resulting from the drop operation</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DropAction ResolveDropAction(Object sender, Object data, DropAction action, object targetcontrolobject, out int insertindex)
        {
            // Stays -1 for any target that is neither a grid nor a tree.
            insertindex = -1;

            switch (targetcontrolobject)
            {
                case GridViewDragInfo i:
                    {
                        var gridinfo = targetcontrolobject as GridViewDragInfo;
                        // If the destination does not allow insert, the grid index is set to -1
                        // before InsertIndex is read back.
                        if (DragDropManager.CanInsert(sender))
                            gridinfo.RestrictToInsert();
                        else DragDropManager.SetGridIndex(gridinfo, -1);
                        insertindex = DragDropManager.GetGridInsertIndex(gridinfo);
                        var griditem = DragDropManager.GetGridItem(gridinfo);
                        IMark mark;
                        if (!(griditem is ListPresenterGridItem item)) mark = null;
                        else mark = item.Mark;
                        // Only ListPresenterGridItem rows carry a mark, which is wrapped through
                        // DbHelper.NewMarkEx; any other row or no row gives null.
                        _destMarkEx = mark == null ? null : LanraVia.Db.DbHelper.NewMarkEx(mark);
                    }
                    break;
                // Trees use insert-only or over-only placement according to AllowInsert, and take
                // the MarkEx straight from a ListPresenterTreeItem.
                case Eto.Forms.TreeGridViewDragInfo i:
                    {
                        var treeinfo = targetcontrolobject as TreeGridViewDragInfo;
                        if (DragDropManager.CanInsert(sender))
                            DragDropManager.RestrictTreeToInsert(treeinfo);
                        else DragDropManager.RestrictTreeToOver(treeinfo);
                        insertindex = DragDropManager.GetTreeInsertIndex(treeinfo);
                        if (treeinfo.Item is ListPresenterTreeItem item) _destMarkEx = item.MarkEx;
                        else _destMarkEx = null;
                    }
                    break;
                default: _destMarkEx = null; break;
            }

            var t = sender as IDragDrop; // assume not used if not capable
            DropAction effect = DropAction.None;
            // A non-empty string array means an external file or link drop; null or an empty array
            // falls back to the command manager's current selection.
            if (data != null && ((string[])data).Length != 0)
            {
                DragDropManager.WriteDragFiles(data);
                _dragSelection = null;
                effect = t.DropAllowFiles((string[])DragDropManager.ReadDragFiles(), _destMarkEx);
            }
            else
            {
                // The selection is read on every DragOver, so it reflects what is selected when
                // the drag passes over the target.
                DragDropManager.WriteDragSelection(((CommandManager)DragDropManager.GetCommandManager()).Selection); // download of selection may be required for some handling
                DragDropManager.WriteDragFiles(null);
                if (DragDropManager.ReadDragSelection() != null)
                {
                    effect = DragDropManager.DropOnSelection(t, DragDropManager.ReadDragSelection(), _destMarkEx, action);

                    // A selection whose IsBasicDatabaseMarkNew is set downgrades any allowed
                    // action to Cancel, which ComputeDragActions still shows as Copy.
                    if (effect != DropAction.None && ((Selection)DragDropManager.ReadDragSelection()).IsBasicDatabaseMarkNew) 
                        effect = DropAction.Cancel;
                }
            }
            return effect;
        }
        #endregion

        #region DragDrop data extraction

        /// <summary>
        /// Returns null when the data object has no entry under the looked-up format name,
        /// otherwise the text read from its bytes.
        /// </summary>
        private static string ReadUrlText(Object a)
        {
            byte[] _result = (byte[])DragDropManager.GetDataObjectData(a, DragDropManager.LookupString(33686));
            if (_result != null)
            {
                string _r = "";
                // Reading starts at byte offset 76 and stops at the first zero byte or the end of
                // the array; each byte becomes one char, with no multibyte decoding.
                for (int _i = 76; _i < _result.Length && _result[_i] != 0; _i++)
                {
                    _r += ((char)_result[_i]);
                }
                // When the text ends with the looked-up suffix, ignoring case, its last four
                // characters are cut off.
                if (_r.EndsWith((string)DragDropManager.LookupString(33728), StringComparison.CurrentCultureIgnoreCase))
                {
                    _r = (string)DragDropManager.SubstringOf(_r, 0, DragDropManager.GetStringLength(_r) - 4);
                }
                return _r;
            }
            return null;
        }

        #endregion
    }
}
