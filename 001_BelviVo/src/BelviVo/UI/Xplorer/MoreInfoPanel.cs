/*
 * Panels that show extra details and actions for the current explorer selection: an empty base
 * with no toolbar commands and no-op refresh and save, plus variants for database files, folders
 * and drawing entities. Each variant keeps the DetailsControl it was built with and reads that
 * control's _selection on every Refresh and click, so Refresh must run after the selection
 * changes. The database panel records a readonly edit, then SaveChanges writes it to each selected
 * file.
 */
using LanraVia.Db;
using LanraVia.Localization;
using System.Collections.Generic;
using System.Linq;

using Eto.Forms;
using Eto.Drawing;

using QvLoc;
using LanraVia.Files;
using QvLoc.Resources;
using System;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// more info panel that's shown when there's no selection
    /// </summary>
    public class MoreInfoNone : Panel, IDetails
    {

        public MoreInfoNone()
        {
        }
        /// <summary>
        /// A new empty list is built on each read.
        /// </summary>
        public virtual List<Command> ToolbarCommands => new List<Command>();


        /// <summary>
        /// Does nothing here; the selection-specific panels override it to refill their controls.
        /// </summary>
        public virtual void Refresh()
        {

        }
        /// <summary>
        /// Nothing to save when no selection is shown.
        /// </summary>
        public virtual void SaveChanges(ref LanraVia.Db.WhatsChanging whats)
        {
        }

    }
    /// <summary>
    /// more info panel that's shown when one or several database files are selected
    /// </summary>
    public class MoreInfoDb : MoreInfoNone
    {
        LinkButton _btnShowOnDisc;
        LabelCheckbox _chkReadonly;
        bool _readonlyChanged = false;
        DetailsControl _details;
        Label _error = null;
        public MoreInfoDb(DetailsControl parent) : base()
        {
            TableLayout layout = null;

            _details = parent;

            _chkReadonly = new LabelCheckbox(Resources.DbFile_Readonly);
            _chkReadonly.OnNewValue += _chkReadonly_OnNewValue;

            _btnShowOnDisc = new LinkButton();
            _btnShowOnDisc.Text = AppResources.TextShowOnDisc;
            _btnShowOnDisc.Click += _btnShowOnDisc_Click;

            _error = new Label();


            layout = new TableLayout()
            {
                Padding = new Padding(0, 0, 0, 12),
                Spacing = new Size(3, 3)
            };

            layout.Rows.Add(_chkReadonly);
            layout.Rows.Add(_btnShowOnDisc);
            layout.Rows.Add(_error);

            this.Content = layout;
        }

        private void _btnShowOnDisc_Click(object sender, EventArgs e)
        {
            // Uses only the first marked item, cast to FileItem; Refresh enables this button only
            // when the selection is a single database.
            CommandManager.ProcessFileSystemItem((_details._selection.MarkExFirstItem.Mark as FileItem).Source);
        }

        public override void Refresh()
        {
            _btnShowOnDisc.Enabled = _details._selection.IsSingleDatabase;
            // Reduces the selection to its distinct readonly states, so one readonly and two
            // writable files give two values, while all-readonly files give one.
            var unique_items = _details._selection.Select(s => QvxApp.FileOperations.IsReadonly((s.Mark as FileItem).Source)).Distinct().ToList();
            _chkReadonly.SetFromBools(unique_items);

            // The message is shown only when a destination view model exists and reports it cannot
            // be used; its reason is appended to the fixed text.
            if (_details._selection.DestViewmodel != null && _details._selection.DestViewmodel.CantUse)
            {
                _error.Text = AppResources.StringAppCouldNotOpenDbTest + _details._selection.DestViewmodel.CantUseReason;
            }
            else
            {
                _error.Text = string.Empty;
            }
        }



        private void _chkReadonly_OnNewValue(Control c)
        {
            // Without this flag SaveChanges would skip writing the checkbox value.
            _readonlyChanged = true;
            // ForceWritable is set on the selection before the parent rebuilds its UI from that
            // selection.
            _details._selection.ForceWritable = true;
            //update ui
            _details.UpdateFromSelection(true, true);
        }

        public override void SaveChanges(ref WhatsChanging whats)
        {
            if (_readonlyChanged)
            {
                // Every selected item is treated as a FileEx and given the same checkbox value, so
                // a mixed selection ends up uniform.
                foreach (FileEx db in _details._selection)
                {
                    var readonly_val = _chkReadonly.Value;
                    db.SetReadonly(readonly_val.Value);

                }
                // Clearing the flag stops a second save from writing the value again.
                _readonlyChanged = false;
            }
        }
    }
    /// <summary>
    /// more info panel that's shown when one or several folders are selected
    /// </summary>
    public class MoreInfoFolders : MoreInfoNone
    {
        LinkButton _btnShowOnDisc;
        DetailsControl _details;
        public MoreInfoFolders(DetailsControl parent):base()
        {
            TableLayout layout = null;


            _btnShowOnDisc = new LinkButton();
            _btnShowOnDisc.Text = AppResources.TextShowOnDisc;
            _btnShowOnDisc.Click += new EventHandler<EventArgs>(_btnShowOnDisc_Click);

            layout = new TableLayout()
            {
                Padding = new Padding(0, 0, 0, 12),
                Spacing = new Size(3, 3)
            };

            layout.Rows.Add(_btnShowOnDisc);

            _details = parent;

            this.Content = layout;
        }

        private void _btnShowOnDisc_Click(object sender, EventArgs e)
        {
            // The first marked item is cast to FolderItem; Refresh enables this button only for a
            // single folder.
            string folder_path = (_details._selection.MarkExFirstItem.Mark as FolderItem).Source;
            CommandManager.ProcessFileSystemItem(folder_path);
        }

        public override void Refresh()
        {
            _btnShowOnDisc.Enabled = _details._selection.IsSingleFolder;

        }
    }
    /// <summary>
    /// more info panel that's shown when drawing items are selected
    /// </summary>
    public class MoreInfoDrawingEntities : MoreInfoNone
    {
        DetailsControl _details;

        Label _label;
        public MoreInfoDrawingEntities(DetailsControl parent):base()
        {
            TableLayout layout = null;

            _label = new Label();

            _details = parent;

            layout = new TableLayout()
            {
                Padding = new Padding(0, 0, 0, 12),
                Spacing = new Size(3, 3)
            };

            layout.Rows.Add(_label);

            this.Content = layout;
        }

        public override void Refresh()
        {
            // Distinct entity types are joined with commas, so types A, A and B show "A, B"; an
            // empty selection shows an empty label.
            var freehand_list = _details._selection.Select(s => (s.Mark as DrawingEntity).EntityType).Distinct().ToList();
            _label.Text = string.Join(", ", freehand_list);

        }
    }
}
