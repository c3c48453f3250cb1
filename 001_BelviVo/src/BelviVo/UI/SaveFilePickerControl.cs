/*
 * A panel that holds a save path in a labelled text box, with a button that opens a save dialog.
 * Every read and write of Value passes the text through SaveFileDialogEx.ResolveExportPath under
 * the current purpose, so changing Purpose re-resolves the stored text. TryConfirmFilename, and
 * ResolveExportPath through it, ask for another name only when the chosen file already exists.
 */
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Export;
using LanraVia.Localization;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.IO;

namespace BelviVo.UI
{
    public class SaveFilePickerControl : Panel
    {
        LabelTextbox _filename;
        FileDialogPurpose _purpose;

        public SaveFilePickerControl(FileDialogPurpose purpose, int width = 0)
        {
            this._filename = new LabelTextbox(AppResources.MenuFile, "", width);
            // The text box must exist before this line, because the Purpose setter reads and
            // rewrites Value.
            this.Purpose = purpose;

            FileDialogChoice fdc = FileDialogChoices.ResolveDialogChoice(purpose, "");
            this.Value = fdc.Filename;

            var button = new SyncButton
            {
                Text = StringResources.aJl2(32),
                Width = 30
            };
            button.Click += Button_Click;
            this.Content = StandardLayouts.CreateHorizontalStack(new StackLayoutItem(this._filename, true), button);

        }



        public bool ResolveExportPath(MarksExportParameter p)
        {

            string filename = p.File;
            string fixedFile;
            if (!TryConfirmFilename(filename, out fixedFile))
                return false;
            // p.File is only rewritten once a name is confirmed, and stays unchanged when false is
            // returned.
            p.File = fixedFile;

            return true;
        }

        public bool TryConfirmFilename(string filename, out string fixedFile)
        {
            // A path that does not exist yet is accepted as it is, with no dialog.
            if (!File.Exists(filename))
            {
                fixedFile = filename;
                return true;
            }
            string ff = "";
            // The dialog runs on the UI thread, and Invoke waits for it, so ff is set before it is
            // read below.
            Application.Instance.Invoke(() =>
            {
                ff = SaveFileDialogEx.PickSaveFile(
                        this._purpose, AppResources.MessageFileExists,
                            filename, this);
                if (string.IsNullOrEmpty(ff))
                {
                    return;
                }
                this.Value = ff;
            });
            fixedFile = ff;
            // A cancelled dialog gives an empty name, so the result is false and Value keeps its
            // old text.
            return !string.IsNullOrEmpty(ff);
        }

        public FileDialogPurpose Purpose
        {
            get { return this._purpose; }
            set 
            {
                this._purpose = value;
                // Reassigning Value re-resolves the current text under the new purpose.
                this.Value = this.Value;
            }
        }

        public string Value
        {
            get
            {
                return SaveFileDialogEx.ResolveExportPath(this._filename.Text, this._purpose);
            }
            set
            {
                this._filename.Text = SaveFileDialogEx.ResolveExportPath(value, this._purpose);
            }

        }

        public void SetInitialFile(string oldFile, string ext)
        {
            string dir;
            if (!string.IsNullOrEmpty(oldFile))
            {
                dir = Path.GetDirectoryName(oldFile);
            }
            else
            {
                dir = QvxApp.ExportRoot;
            }
            // Only the directory of oldFile is kept, and the file name is built from the
            // extension.
            string origFileName = LanraVia.HelperX.ProperFilename(ext);
            this.Value = Path.Combine(dir, origFileName);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            string chosenFile = SaveFileDialogEx.PickSaveFile(
                this.Purpose, StringResources.aJl2(29178) + this.Purpose.ToString(),
                    this.Value, this);
            // Cancelling the dialog leaves the current path untouched.
            if (string.IsNullOrEmpty(chosenFile))
            {
                return;
            }
            this.Value = chosenFile;
        }
    }
}
